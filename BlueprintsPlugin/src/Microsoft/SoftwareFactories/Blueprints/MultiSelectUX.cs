/*
 * Works like the explorer dialog without the overview. The constructor fills the list from the
 * caller's items in their order, and OK writes each row's check back into those same ListItem
 * objects. The caller therefore reads the choice from its own list once ShowDialog returns OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>Picks configurations: a checked list of the items, checked where configured; OK
    /// sets each item's isChecked.</summary>
    public class MultiSelectUX : Form
    {
        public class ListItem
        {
            public string description;
            public string GUID;
            public string UndoGuid;
            public bool isConfigured;
            public bool isChecked;
        }

        private readonly List<ListItem> items;
        internal readonly CheckedListBox checkedList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public MultiSelectUX(List<ListItem> list)
        {
            // The caller's list is kept rather than copied and must not change size while the
            // dialog is open, because OK reads row i for items[i].
            items = list;
            foreach (ListItem item in list)
                checkedList.Items.Add(item.description, item.isConfigured);
            Text = "Blueprint Configurations";
            ClientSize = new Size(400, 250);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            ok.Click += (sender, e) =>
            {
                for (int i = 0; i < items.Count; i++)
                    items[i].isChecked = checkedList.GetItemChecked(i);
            };
            // The Fill list is added before the buttons so it docks last and takes the remaining
            // space.
            Controls.Add(checkedList);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

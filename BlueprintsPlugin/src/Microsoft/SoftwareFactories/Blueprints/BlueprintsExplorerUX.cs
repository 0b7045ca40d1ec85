/*
 * Builds the dialog in code; OnLoad fills the checked list from masterList in list order, so row i
 * always stands for masterList[i]. Selected reads that same index, and it drives both the overview
 * label and the Open button. The OK click copies each row's check state into isChecked before the
 * OK result closes the form, while Cancel leaves every isChecked as it was.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>Picks the blueprints to unfold: a checked list over masterList, checked where
    /// configured, with the selected one's overview file shown and opened; OK sets each
    /// item's isChecked.</summary>
    public class BlueprintsExplorerUX : Form
    {
        public class RepositoryListItem
        {
            public string description;
            public string GUID;
            public string UndoGuid;
            public string overviewFile;
            public string key;
            public bool isConfigured;
            public bool isChecked;
        }

        /// <summary>
        /// Callers fill this before the form loads; items added after OnLoad get no row, and the OK
        /// loop relies on rows and items keeping the same order and count.
        /// </summary>
        public List<RepositoryListItem> masterList = new List<RepositoryListItem>();
        internal readonly CheckedListBox checkedList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly Label overview = new Label { Dock = DockStyle.Bottom, Height = 40 };

        /// <summary>
        /// The constructor never reads context, and canExpand false only adds a notice at the top.
        /// </summary>
        public BlueprintsExplorerUX(BPMContextBase context, bool canExpand)
        {
            Text = "Blueprints Explorer";
            ClientSize = new Size(500, 300);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Button open = new Button { Text = "Open overview", Dock = DockStyle.Bottom };
            ok.Click += (sender, e) =>
            {
                // Row i maps to masterList[i] because OnLoad added the rows in list order.
                for (int i = 0; i < masterList.Count; i++)
                    masterList[i].isChecked = checkedList.GetItemChecked(i);
            };
            // The label shows the overview file's path, not its contents.
            checkedList.SelectedIndexChanged += (sender, e) => overview.Text = Selected == null ? "" : Selected.overviewFile;
            open.Click += (sender, e) =>
            {
                // A missing file is skipped without a message, and an existing one opens in its
                // default application.
                if (Selected != null && File.Exists(Selected.overviewFile))
                    System.Diagnostics.Process.Start(Selected.overviewFile);
            };
            // The list docks to Fill and is added first, so it takes whatever space the
            // bottom-docked label and buttons leave.
            Controls.Add(checkedList);
            Controls.Add(overview);
            Controls.Add(open);
            Controls.Add(ok);
            Controls.Add(cancel);
            if (!canExpand)
                Controls.Add(new Label { Dock = DockStyle.Top, Text = "No solution is open: one is created for the blueprints you pick." });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private RepositoryListItem Selected
        {
            // SelectedIndex is -1 when nothing is selected, which gives null, and both handlers
            // check for that.
            get { return checkedList.SelectedIndex < 0 ? null : masterList[checkedList.SelectedIndex]; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // Each row starts checked where the item is configured, whatever isChecked held
            // before.
            foreach (RepositoryListItem item in masterList)
                checkedList.Items.Add(item.description, item.isConfigured);
            base.OnLoad(e);
        }
    }
}

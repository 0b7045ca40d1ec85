/*
 * Drives the BPEditUX2 workflow editor without showing it. Each test writes a Config.xml and a
 * four-activity workflow XML into a fresh temp folder, opens the form, selects rows in its
 * ListView and calls the private click handlers by reflection. Rows and Written read the list and
 * the saved file back as "item|details" pairs, so whole lists can be compared. The tests check
 * that the workflow file changes only on a successful OK, and stays untouched after Cancel, during
 * an unsaved edit, or before OK.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using BPEdit;
using Xunit;

namespace Blueprints.Tests
{
    // The workflow editor driven through its own controls and click handlers, never shown.
    public class BPEditTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder and fresh
        /// files from the constructor.
        /// </summary>
        private readonly string dir = MonoHost.TempDir();
        private readonly string workflowFile;
        private readonly string original;

        public BPEditTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Properties"));
            Directory.CreateDirectory(Path.Combine(dir, "content", "workflow"));
            File.WriteAllText(Path.Combine(dir, "Properties", "Config.xml"), "<Configuration><project name=\"Acme\" /></Configuration>");
            workflowFile = Path.Combine(dir, "content", "workflow", "project.workflow.xml");
            // The third item is double-encoded. The XML parser yields "Build &amp; test" and the
            // list shows "Build & test", so the editor decodes once more on load.
            original = "<BPMWorkflow><Activity item=\"Overview\" /><Activity item=\"Plan\" details=\"plan.mht\" />" +
                "<Activity item=\"Build &amp;amp; test\" /><Activity item=\"Ship\" /></BPMWorkflow>";
            File.WriteAllText(workflowFile, original);
        }

        private BPEditUX2 Open()
        {
            var form = new BPEditUX2("", "Acme_Blueprint", Path.Combine(dir, "Properties", "Config.xml"), null, dir);
            // The list keeps a selection once its window exists; the form is not shown.
            Assert.NotEqual(IntPtr.Zero, List(form).Handle);
            return form;
        }

        private static T Get<T>(BPEditUX2 form, string field)
        {
            // Reads a private instance field by name. A wrong name makes GetField return null, and
            // the call then throws.
            return (T)typeof(BPEditUX2).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Click(BPEditUX2 form, string handler)
        {
            // Invokes a private handler as the event would, with the form as sender and empty
            // args. An exception inside comes back wrapped by Invoke.
            typeof(BPEditUX2).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        private static ListView List(BPEditUX2 form)
        {
            return Get<ListView>(form, "activityListView");
        }

        // As a click on the row: the others are deselected.
        private static void Select(BPEditUX2 form, int row)
        {
            List(form).SelectedItems.Clear();
            List(form).Items[row].Selected = true;
        }

        private static string[] Rows(BPEditUX2 form)
        {
            // SubItems[1] is the details column. A row without details shows an empty string,
            // giving "Overview|".
            return List(form).Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text).ToArray();
        }

        private string[] Written()
        {
            // A missing details attribute casts to null, which concatenates as an empty string,
            // matching the Rows format.
            return XDocument.Load(workflowFile).Root.Elements("Activity")
                .Select(a => (string)a.Attribute("item") + "|" + (string)a.Attribute("details")).ToArray();
        }

        [Fact]
        public void ActivitiesAreAddedEditedMovedRemovedAndWrittenOnOK()
        {
            BPEditUX2 form = Open();
            Assert.Equal(new[] { "Overview|", "Plan|plan.mht", "Build & test|", "Ship|" }, Rows(form));
            // Selecting a row fills both text boxes from it.
            Select(form, 1);
            Assert.Equal("Plan", form.activityTextBox.Text);
            Assert.Equal("plan.mht", form.detailsTextBox.Text);

            // Add then Save appends the new row at index 4, after the four originals. The move-up
            // step below relies on that: it puts the row at 3, above Ship, and keeps it selected.
            Click(form, "btnAdd_Click");
            form.activityTextBox.Text = "Deploy <live>";
            form.detailsTextBox.Text = "deploy.mht";
            Click(form, "saveActivityEditButton_Click");

            Select(form, 2);
            Click(form, "btnEdit_Click");
            Assert.Equal("Build & test", form.activityTextBox.Text);
            form.activityTextBox.Text += "!";
            Click(form, "saveActivityEditButton_Click");

            Select(form, 4);
            Click(form, "activityMoveUpButton_Click");
            Assert.Equal(3, List(form).SelectedIndices[0]);

            Select(form, 1);
            // Remove asks for this confirmation; once the dialog is closed, Plan is gone from the
            // list.
            Assert.Equal(new[] { "Delete selected Activity?" }, MonoHost.ClosingDialogs(() => Click(form, "activityRemoveButton_Click")));
            Assert.Equal(new[] { "Overview|", "Build & test!|", "Deploy <live>|deploy.mht", "Ship|" }, Rows(form));
            // Nothing has been written yet; every change so far lives only in the list.
            Assert.Equal(original, File.ReadAllText(workflowFile));

            Click(form, "okButton_Click");
            Assert.True(form.OKClicked);
            // Names are stored HTML-encoded once, as BASM decodes them.
            Assert.Equal(new[] { "Overview|", "Build &amp; test!|", "Deploy &lt;live&gt;|deploy.mht", "Ship|" }, Written());
        }

        [Fact]
        public void CancelAndOKDuringAnEditWriteNothing()
        {
            BPEditUX2 form = Open();
            // Moving a row and then cancelling leaves OKClicked false and the file as it was.
            Select(form, 3);
            Click(form, "activityMoveUpButton_Click");
            Click(form, "cancelButton_Click");
            Assert.False(form.OKClicked);
            Assert.Equal(original, File.ReadAllText(workflowFile));

            form = Open();
            Select(form, 1);
            Click(form, "btnEdit_Click");
            form.activityTextBox.Text = "Plan it";
            // OK during an open edit is refused with this message and writes nothing. Reverting
            // restores the row's text, after which OK succeeds and the file text still equals the
            // original.
            Assert.Equal(new[] { "Please Save or Revert your edits first" }, MonoHost.ClosingDialogs(() => Click(form, "okButton_Click")));
            Assert.False(form.OKClicked);
            Assert.Equal(original, File.ReadAllText(workflowFile));

            Click(form, "cancelActivityEditButton_Click");
            Assert.Equal("Plan", form.activityTextBox.Text);
            Click(form, "okButton_Click");
            Assert.True(form.OKClicked);
            Assert.Equal(original, File.ReadAllText(workflowFile));
        }

        [Fact]
        public void WithoutAWorkflowFileTheListStartsEmptyAndOKWritesTheFile()
        {
            // With no workflow file the list is empty. Edit and Remove with nothing selected must
            // not throw, and the file OK writes holds just the added row.
            File.Delete(workflowFile);
            BPEditUX2 form = Open();
            Assert.Empty(Rows(form));
            Click(form, "btnEdit_Click");
            Click(form, "activityRemoveButton_Click");
            Click(form, "btnAdd_Click");
            form.activityTextBox.Text = "Overview";
            Click(form, "saveActivityEditButton_Click");
            Click(form, "okButton_Click");
            Assert.Equal(new[] { "Overview|" }, Written());
        }

        [Fact]
        public void TheOverviewRowCannotBeRemoved()
        {
            BPEditUX2 form = Open();
            Select(form, 0);
            // Row 0 is the Overview: Remove on it shows this message, and all four rows stay.
            Assert.Equal(new[] { "The Overview activity cannot be removed" }, MonoHost.ClosingDialogs(() => Click(form, "activityRemoveButton_Click")));
            Assert.Equal("Overview|", Rows(form)[0]);
            Assert.Equal(4, Rows(form).Length);
        }

        [Theory]
        [InlineData(0, false, false, false)] // the Overview neither moves nor goes
        [InlineData(1, false, true, true)]   // nothing moves above the Overview
        [InlineData(2, true, true, true)]
        [InlineData(3, true, false, true)]   // the last row
        public void MoveButtonsFollowTheSelectedRow(int row, bool up, bool down, bool remove)
        {
            // The enabled states follow the row's position. Up needs a row above other than the
            // Overview, Down needs a row below, and the Overview itself gets none. Starting an
            // edit disables both move buttons; cancelling restores the earlier states.
            BPEditUX2 form = Open();
            Select(form, row);
            Assert.Equal(up, form.activityMoveUpButton.Enabled);
            Assert.Equal(down, form.activityMoveDownButton.Enabled);
            Assert.Equal(remove, form.activityRemoveButton.Enabled);

            Click(form, "btnEdit_Click");
            Assert.False(form.activityMoveUpButton.Enabled || form.activityMoveDownButton.Enabled);
            Click(form, "cancelActivityEditButton_Click");
            Assert.Equal(up, form.activityMoveUpButton.Enabled);
            Assert.Equal(down, form.activityMoveDownButton.Enabled);
        }
    }
}

/*
 * Shows a dialog that edits the ordered list of activities in a workflow file at
 * sourceDir\content\workflow\project.workflow.xml. At construction it deserializes the
 * configuration file into evvadex, then LoadActivities reads the workflow into the workflow field
 * and mirrors each activity as a list row, so row index and workflow.Items index always refer to
 * the same activity. Add and Edit switch the form into an editing mode (inEdit, plus inAdd for
 * adds) that locks the list. Save copies the text boxes into the workflow array and the list, and
 * sets activitiesChanged. OK refuses to close while editing, and writes the file only when
 * activitiesChanged is set; Cancel writes nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using Microsoft.SoftwareFactories.Blueprints;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using EVVADEX.config;
using Xceed.Zip;
using Xceed.FileSystem;

namespace BPEdit {
	/// <summary>
	/// The form has no control box, so it closes only through OK, Cancel, or Escape mapped to the
	/// Cancel button. Callers read OKClicked afterwards to learn which path closed it.
	/// </summary>
	public class BPEditUX2 : Form 
	{

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ListView activityListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		internal System.Windows.Forms.Button activityEditButton;
		internal System.Windows.Forms.Button activityRemoveButton;
		internal System.Windows.Forms.Button addActivityButton;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ListView customActionListView;
		private System.Windows.Forms.ColumnHeader columnHeader14;
		private System.Windows.Forms.ColumnHeader columnHeader15;
		private System.Windows.Forms.ColumnHeader columnHeader16;
		internal System.Windows.Forms.Button editCustomActionButton;
		internal System.Windows.Forms.Button removeCustomActionButton;
		internal System.Windows.Forms.Button addCustomActionButton;
		private System.Windows.Forms.ListView listView4;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader13;
		internal System.Windows.Forms.Button button10;
		internal System.Windows.Forms.Button button11;
		internal System.Windows.Forms.Button button12;
		private System.Windows.Forms.Button detailsFileBrowserButton;
		internal System.Windows.Forms.TextBox detailsTextBox;
		internal System.Windows.Forms.Label label10;
		internal System.Windows.Forms.TextBox activityTextBox;
		internal System.Windows.Forms.Label label11;
		internal System.Windows.Forms.TextBox Arg2TextBox;
		internal System.Windows.Forms.TextBox arg1TextBox;
		internal System.Windows.Forms.Label label19;
		internal System.Windows.Forms.Label label20;
		internal System.Windows.Forms.TextBox customActionCommandTextBox;
		internal System.Windows.Forms.Label label21;
		internal System.Windows.Forms.Button activityMoveDownButton;
		internal System.Windows.Forms.Button activityMoveUpButton;
		internal System.Windows.Forms.Button saveActivityEditButton;
		internal System.Windows.Forms.Button cancelActivityEditButton;
		private OpenFileDialog openFileDialog1;
		internal System.Windows.Forms.Button saveCustomActionEditButton;
		internal System.Windows.Forms.Button cancelCustomActionEditButton;
		internal System.Windows.Forms.Button customActionMoveDownButton;
		internal System.Windows.Forms.Button customActionMoveUpButton;
		internal System.Windows.Forms.TextBox mdAudience;
		internal System.Windows.Forms.TextBox mdVersion;
		internal System.Windows.Forms.Label label22;
		internal System.Windows.Forms.Label label23;
		internal System.Windows.Forms.TextBox mdName;
		internal System.Windows.Forms.Label label24;
		internal System.Windows.Forms.TextBox mdDesc;
		internal System.Windows.Forms.Label label27;
		internal System.Windows.Forms.TextBox mdTags;
		internal System.Windows.Forms.Label label28;
		internal System.Windows.Forms.TextBox mdLink;
		internal System.Windows.Forms.Label label26;
		internal System.Windows.Forms.TextBox mdRelated;
		internal System.Windows.Forms.Label label25;
		internal System.Windows.Forms.TextBox mdPreReq;
		internal System.Windows.Forms.TextBox mdContact;
		internal System.Windows.Forms.TextBox mdAuthor;
		internal System.Windows.Forms.Label label31;
		internal System.Windows.Forms.Label label30;
		internal System.Windows.Forms.Label label29;
		private Button button4;
		private Button openDetailsInWordButton;

		#region Members
		/// <summary>
		/// Holds the configuration file path given to the constructor, which is also the file
		/// deserialized into evvadex.
		/// </summary>
		private string baseFilename;
		private EVVADEX.config.Configuration evvadex = null;
		/// <summary>
		/// Becomes true only on the OK path, after any pending activity changes have been written.
		/// </summary>
		public bool OKClicked = false;
		BPMContextBase ourContext;
		String sourceDir;
		string activityFilePath;
		string commandFilePath;
		string metadataFilePath;
		/// <summary>
		/// While an add is in progress both flags are true, because btnAdd_Click enters editing
		/// mode, which sets inEdit, and then sets inAdd. While an edit is in progress only inEdit
		/// is true.
		/// </summary>
		bool inEdit = false;
		bool inAdd = false;
		/// <summary>
		/// In-memory copy of the workflow file; every add, remove and move changes this array, and
		/// nothing reaches disk until OK.
		/// </summary>
		BPMWorkflow workflow;
		/// <summary>
		/// Reference to the element of workflow.Items at the selected row. Saving an edit assigns
		/// through it, so the array entry itself changes.
		/// </summary>
		BPMWorkflowActivity editingActivity;
		EVVADEX.config.ConfigurationMenu[] menus = null;
		EVVADEX.config.ConfigurationMenu editingMenu = null;
		/// <summary>
		/// The only change flag that okButton_Click and WriteActivities read.
		/// </summary>
		bool activitiesChanged = false;
		bool menusChanged = false;
		bool commandsChanged = false;
		bool customActionsChanged = false;
		BPMCommands commands;
		BPMCommandsCommand editingCommand;
		EVVADEX.config.ConfigurationCustomaction[] customActions;
		EVVADEX.config.ConfigurationCustomaction editingCustomAction = null;
		BPMetadata metadata;
		public bool extraFilesAdded = false;
		public string extraFile1 = "";
		public string extraFile2 = "";
		bool originalBuildWebsiteSetting;
		bool originalAutoInstallSetting;
		string _masterConfigName;
		string _masterConfigPath;
		string configType = "";

		/// <summary>
		/// Holds four entries in the same order as configDisplayStrings.
		/// </summary>
		internal string[] configTypeStrings = { "Microsoft.Blueprints.Factory.config",
				"Microsoft.Blueprints.Samples.config",
				"3rdParty.Blueprints.Factory.config",
				"3rdParty.Blueprints.Samples.config" };


		internal string[] configDisplayStrings = { "Microsoft Blueprint",
				"Microsoft Sample",
				"Third-party Blueprint",
				"Third-party Sample" };

		private System.ComponentModel.IContainer components = null;
		
		#endregion

		
		public BPEditUX2()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Delegates with a null context; the other overload passes its context through.
		/// </summary>
		public BPEditUX2(string masterConfigName, string projectName, string filename, string _sourceDir)  
		{
			this.BuildBPEditUx(masterConfigName, projectName, filename, null, _sourceDir);
		}

		public BPEditUX2(string masterConfigName, string projectName, string filename, BPMContextBase context, string _sourceDir)  
		{
			this.BuildBPEditUx(masterConfigName, projectName, filename, context, _sourceDir);
		}

		/// <summary>
		/// When masterConfigName is empty, the name is derived from the project name by dropping
		/// "_Blueprint", e.g. "Orders_Blueprint" becomes "Orders". A null masterConfigName is
		/// stored as null because it is not equal to "".
		/// </summary>
		private void BuildBPEditUx(string masterConfigName, string projectNameString, string filename, BPMContextBase context, String _sourceDir)
		{
			this.InitializeComponent();

			baseFilename = filename;
			ourContext = context;
			sourceDir = _sourceDir;

			if (masterConfigName != "")
				_masterConfigName = masterConfigName;
			else
				_masterConfigName = projectNameString.Replace("_Blueprint", "");


			// Points to the directory that contains the configuration file, not the file itself.
			_masterConfigPath = Path.GetDirectoryName(filename);

			// The configuration file is read once at construction to fill evvadex.
			XmlSerializer x1 = new XmlSerializer(typeof(EVVADEX.config.Configuration));
			// The finally block closes the reader even when deserialization throws; the exception
			// still leaves the constructor.
			XmlReader xmlReader = XmlReader.Create(filename);
			try { evvadex = (EVVADEX.config.Configuration)x1.Deserialize(xmlReader); }
			finally { xmlReader.Close(); }

			// Must run after InitializeComponent because it fills the list view. Selecting row 0
			// raises SelectedIndexChanged, which fills the text boxes and sets the button states.
			LoadActivities(true);
			activityListView.Focus();
			if (activityListView.Items.Count > 0)
				activityListView.Items[0].Selected = true;

		}

		/// <summary>
		/// With fromFile true, it (re)reads the workflow file; with false, it only rebuilds the
		/// list from the in-memory array, as the move handlers do. Either way it clears editing
		/// mode and resets the buttons, with both move buttons off until a row is selected.
		/// </summary>
		private void LoadActivities(bool fromFile)
		{

			XmlReader xmlReader;
			XmlSerializer xmlSerializer;

			if (fromFile)
			{
				activityFilePath = Path.Combine(sourceDir, "content\\workflow\\project.workflow.xml");

				// When the file is missing, the workflow starts with no activities and OK writes it.
				if (!File.Exists(activityFilePath))
					workflow = new BPMWorkflow { Items = new BPMWorkflowActivity[0] };
				else
				{
					xmlReader = XmlReader.Create(activityFilePath);
					xmlSerializer = new XmlSerializer(typeof(BPMWorkflow));
					workflow = (BPMWorkflow)xmlSerializer.Deserialize(xmlReader);
					xmlReader.Close();
				}
			}

			// Clearing also drops the placeholder "Overview" row that InitializeComponent adds.
			activityListView.Items.Clear();

			foreach (BPMWorkflowActivity act in workflow.Items)
			{
				string[] subitems = new string[2];
				// The stored name is HTML-encoded, so the list shows it decoded, e.g. "A &amp; B"
				// appears as "A & B".
				subitems[0] = HttpUtility.HtmlDecode(act.item);
				subitems[1] = act.details;

				// A missing item or details element deserializes as null; empty strings keep the
				// ListViewItem text non-null.
				if (subitems[0] == null)
					subitems[0] = string.Empty;
				if (subitems[1] == null)
					subitems[1] = string.Empty;

				ListViewItem lvi = new ListViewItem(subitems, -1);
				activityListView.Items.Add(lvi);
			}

			this.activityTextBox.ReadOnly = true;
			this.detailsTextBox.ReadOnly = true;
			inAdd = false;
			inEdit = false;
			addActivityButton.Enabled = true;
			activityRemoveButton.Enabled = true;
			activityEditButton.Enabled = true;
			activityMoveUpButton.Enabled = false;
			activityMoveDownButton.Enabled = false;
		}


		/// <summary>
		/// Closing while editing would lose the uncommitted text, because text boxes only reach the
		/// workflow on Save.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{

			if(inAdd || inEdit)
			{
				MessageBox.Show("Please Save or Revert your edits first", "Attention",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				
				if (activitiesChanged)
					WriteActivities();
				OKClicked = true;
				this.Close();
			}
		}

		/// <summary>
		/// Serializes the whole workflow with indentation, replacing the file at activityFilePath,
		/// or creating it when LoadActivities found none.
		/// </summary>
		private void WriteActivities()
		{
			if (activitiesChanged)
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				XmlWriter xmlWriter = XmlWriter.Create(activityFilePath, settings);
				XmlSerializer serializer = new XmlSerializer(typeof(BPMWorkflow));
				serializer.Serialize(xmlWriter, workflow);

				xmlWriter.Close();
			}
		}

		/// <summary>
		/// Leaves the workflow file untouched; all in-memory changes are dropped with the form.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			if(inAdd || inEdit)
			{
				MessageBox.Show("Please Save or Revert your edits first", "Attention",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				OKClicked = false;
				this.Close();
			}
		}

		private void button3_Click(object sender, EventArgs e)
		{

		}

		private void tabPage1_Click(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Cancels a tab change while an edit is pending, so the edit cannot be left half done.
		/// </summary>
		private void tabSelecting(object sender, TabControlCancelEventArgs e)
		{
			if (inEdit)
				e.Cancel = true;
		}

		/// <summary>
		/// Checks two fixed install paths in order and returns the first one that exists; returns
		/// "" when neither exists, which callers test for.
		/// </summary>
		private string getPathToWord()
		{
			if (File.Exists("C:\\Program Files (x86)\\Microsoft Office\\Office12\\WINWORD.EXE"))
				return "C:\\Program Files (x86)\\Microsoft Office\\Office12\\WINWORD.EXE";
			else if (File.Exists("C:\\Program Files\\Microsoft Office\\Office12\\WINWORD.EXE"))
				return "C:\\Program Files\\Microsoft Office\\Office12\\WINWORD.EXE";
			else
				return "";
		}

		/// <summary>
		/// The details text is a file name relative to content\workflow. For a missing file, e.g.
		/// "Intro.docx", it offers to copy doctemplates\empty.docx over
		/// content\workflow\Intro.docx, then starts Word with the path in quotes so spaces survive.
		/// An empty details field does nothing.
		/// </summary>
		private void openDetailsInWordButton_Click(object sender, EventArgs e)
		{
			String wordPath = this.getPathToWord();
			if (wordPath != "")
			{
				String details = detailsTextBox.Text;
				String file = Path.Combine(sourceDir, "content\\workflow\\" + details);
				if (details == null || details == string.Empty) {}
				else
				{
					// Lower-casing lets ".MHT" or ".Docx" pass the extension check; the template
					// file name uses this lower-cased extension.
					String ext = Path.GetExtension(details).ToLower();
					if (ext == ".mht" || ext == ".doc" || ext == ".htm" || ext == ".html" || ext == ".docx")
					{

						if (!File.Exists(file))
						{
							DialogResult response = MessageBox.Show("Specified details file not found.  Create from template?",
							"Details File Missing", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							if (response == DialogResult.Yes)
							{
								String destDir = Path.Combine(sourceDir, "doctemplates");
								File.Copy(Path.Combine(destDir, "empty" + ext), file, true);
							}
							else
								return;
						}
						Process.Start(wordPath, "\"" + file + "\"");
					}
					else
						MessageBox.Show("This tool only supports opening .MHT, .HTM/.HTML, .DOC and .DOCX files",
						"Incompatible File Type", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			else
				MessageBox.Show("Unable to find Microsoft Word", 
					"Advisory", MessageBoxButtons.OK, MessageBoxIcon.Information);

		}

		/// <summary>
		/// Disposes the designer component container when disposing is true, then the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BPEditUX2));
			ListViewItem listViewItem1 = new ListViewItem(new string[] {
            "Overview",
            "Overview.mht"}, -1);
			ListViewItem listViewItem2 = new ListViewItem(new string[] {
            "DoSomething",
            "MyBlueprint.MyPlugin.dll",
            "MyPlugin.MyClass",
            "Menu Command"}, -1);
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.activityMoveDownButton = new System.Windows.Forms.Button();
			this.activityMoveUpButton = new System.Windows.Forms.Button();
			this.detailsFileBrowserButton = new System.Windows.Forms.Button();
			this.detailsTextBox = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.activityTextBox = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.saveActivityEditButton = new System.Windows.Forms.Button();
			this.cancelActivityEditButton = new System.Windows.Forms.Button();
			this.activityEditButton = new System.Windows.Forms.Button();
			this.activityRemoveButton = new System.Windows.Forms.Button();
			this.addActivityButton = new System.Windows.Forms.Button();
			this.activityListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.customActionMoveDownButton = new System.Windows.Forms.Button();
			this.customActionMoveUpButton = new System.Windows.Forms.Button();
			this.saveCustomActionEditButton = new System.Windows.Forms.Button();
			this.cancelCustomActionEditButton = new System.Windows.Forms.Button();
			this.Arg2TextBox = new System.Windows.Forms.TextBox();
			this.arg1TextBox = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.customActionCommandTextBox = new System.Windows.Forms.TextBox();
			this.label21 = new System.Windows.Forms.Label();
			this.customActionListView = new System.Windows.Forms.ListView();
			this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
			this.editCustomActionButton = new System.Windows.Forms.Button();
			this.removeCustomActionButton = new System.Windows.Forms.Button();
			this.addCustomActionButton = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.mdDesc = new System.Windows.Forms.TextBox();
			this.label27 = new System.Windows.Forms.Label();
			this.mdRelated = new System.Windows.Forms.TextBox();
			this.label25 = new System.Windows.Forms.Label();
			this.mdTags = new System.Windows.Forms.TextBox();
			this.label28 = new System.Windows.Forms.Label();
			this.mdLink = new System.Windows.Forms.TextBox();
			this.mdPreReq = new System.Windows.Forms.TextBox();
			this.mdContact = new System.Windows.Forms.TextBox();
			this.mdAuthor = new System.Windows.Forms.TextBox();
			this.mdAudience = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label30 = new System.Windows.Forms.Label();
			this.mdVersion = new System.Windows.Forms.TextBox();
			this.label29 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.mdName = new System.Windows.Forms.TextBox();
			this.label24 = new System.Windows.Forms.Label();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.openDetailsInWordButton = new System.Windows.Forms.Button();
			this.listView4 = new System.Windows.Forms.ListView();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.button10 = new System.Windows.Forms.Button();
			this.button11 = new System.Windows.Forms.Button();
			this.button12 = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(417, 26);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 10;
			this.okButton.Text = "&OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(498, 26);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 11;
			this.cancelButton.Text = "&Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(14, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(145, 46);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			// 
			// activityMoveDownButton
			// 
			this.activityMoveDownButton.Location = new System.Drawing.Point(97, 228);
			this.activityMoveDownButton.Name = "activityMoveDownButton";
			this.activityMoveDownButton.Size = new System.Drawing.Size(75, 23);
			this.activityMoveDownButton.TabIndex = 19;
			this.activityMoveDownButton.Text = "Move Down";
			this.activityMoveDownButton.UseVisualStyleBackColor = true;
			this.activityMoveDownButton.Click += new System.EventHandler(this.activityMoveDownButton_Click);
			// 
			// activityMoveUpButton
			// 
			this.activityMoveUpButton.Enabled = false;
			this.activityMoveUpButton.Location = new System.Drawing.Point(15, 228);
			this.activityMoveUpButton.Name = "activityMoveUpButton";
			this.activityMoveUpButton.Size = new System.Drawing.Size(75, 23);
			this.activityMoveUpButton.TabIndex = 18;
			this.activityMoveUpButton.Text = "Move Up";
			this.activityMoveUpButton.UseVisualStyleBackColor = true;
			this.activityMoveUpButton.Click += new System.EventHandler(this.activityMoveUpButton_Click);
			// 
			// detailsFileBrowserButton
			// 
			this.detailsFileBrowserButton.Location = new System.Drawing.Point(418, 197);
			this.detailsFileBrowserButton.Name = "detailsFileBrowserButton";
			this.detailsFileBrowserButton.Size = new System.Drawing.Size(28, 23);
			this.detailsFileBrowserButton.TabIndex = 15;
			this.detailsFileBrowserButton.Text = "...";
			this.detailsFileBrowserButton.UseVisualStyleBackColor = true;
			this.detailsFileBrowserButton.Click += new System.EventHandler(this.detailsFileBrowserButton_Click);
			// 
			// detailsTextBox
			// 
			this.detailsTextBox.Location = new System.Drawing.Point(57, 197);
			this.detailsTextBox.Name = "detailsTextBox";
			this.detailsTextBox.Size = new System.Drawing.Size(355, 20);
			this.detailsTextBox.TabIndex = 14;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(12, 200);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(39, 13);
			this.label10.TabIndex = 11;
			this.label10.Text = "Details";
			// 
			// activityTextBox
			// 
			this.activityTextBox.Location = new System.Drawing.Point(57, 171);
			this.activityTextBox.Name = "activityTextBox";
			this.activityTextBox.Size = new System.Drawing.Size(356, 20);
			this.activityTextBox.TabIndex = 13;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(12, 174);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(41, 13);
			this.label11.TabIndex = 10;
			this.label11.Text = "Activity";
			// 
			// saveActivityEditButton
			// 
			this.saveActivityEditButton.Enabled = false;
			this.saveActivityEditButton.Location = new System.Drawing.Point(499, 168);
			this.saveActivityEditButton.Name = "saveActivityEditButton";
			this.saveActivityEditButton.Size = new System.Drawing.Size(75, 23);
			this.saveActivityEditButton.TabIndex = 16;
			this.saveActivityEditButton.Text = "&Save";
			this.saveActivityEditButton.UseVisualStyleBackColor = true;
			this.saveActivityEditButton.Click += new System.EventHandler(this.saveActivityEditButton_Click);
			// 
			// cancelActivityEditButton
			// 
			this.cancelActivityEditButton.Enabled = false;
			this.cancelActivityEditButton.Location = new System.Drawing.Point(499, 194);
			this.cancelActivityEditButton.Name = "cancelActivityEditButton";
			this.cancelActivityEditButton.Size = new System.Drawing.Size(75, 23);
			this.cancelActivityEditButton.TabIndex = 17;
			this.cancelActivityEditButton.Text = "&Revert";
			this.cancelActivityEditButton.UseVisualStyleBackColor = true;
			this.cancelActivityEditButton.Click += new System.EventHandler(this.cancelActivityEditButton_Click);
			// 
			// activityEditButton
			// 
			this.activityEditButton.Enabled = false;
			this.activityEditButton.Location = new System.Drawing.Point(499, 228);
			this.activityEditButton.Name = "activityEditButton";
			this.activityEditButton.Size = new System.Drawing.Size(75, 23);
			this.activityEditButton.TabIndex = 9;
			this.activityEditButton.Text = "&Edit";
			this.activityEditButton.UseVisualStyleBackColor = true;
			this.activityEditButton.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// activityRemoveButton
			// 
			this.activityRemoveButton.Enabled = false;
			this.activityRemoveButton.Location = new System.Drawing.Point(418, 228);
			this.activityRemoveButton.Name = "activityRemoveButton";
			this.activityRemoveButton.Size = new System.Drawing.Size(75, 23);
			this.activityRemoveButton.TabIndex = 8;
			this.activityRemoveButton.Text = "&Remove";
			this.activityRemoveButton.UseVisualStyleBackColor = true;
			this.activityRemoveButton.Click += new System.EventHandler(this.activityRemoveButton_Click);
			// 
			// addActivityButton
			// 
			this.addActivityButton.Location = new System.Drawing.Point(338, 228);
			this.addActivityButton.Name = "addActivityButton";
			this.addActivityButton.Size = new System.Drawing.Size(75, 23);
			this.addActivityButton.TabIndex = 7;
			this.addActivityButton.Text = "&Add";
			this.addActivityButton.UseVisualStyleBackColor = true;
			this.addActivityButton.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// activityListView
			// 
			this.activityListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this.activityListView.FullRowSelect = true;
			this.activityListView.GridLines = true;
			listViewItem1.StateImageIndex = 0;
			this.activityListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
			this.activityListView.Location = new System.Drawing.Point(12, 12);
			this.activityListView.Name = "activityListView";
			this.activityListView.Size = new System.Drawing.Size(577, 148);
			this.activityListView.TabIndex = 0;
			this.activityListView.UseCompatibleStateImageBehavior = false;
			this.activityListView.View = System.Windows.Forms.View.Details;
			this.activityListView.SelectedIndexChanged += new System.EventHandler(this.activityListView_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Activity";
			this.columnHeader1.Width = 240;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Details";
			this.columnHeader2.Width = 310;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Caption";
			this.columnHeader7.Width = 138;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Visibility";
			this.columnHeader8.Width = 146;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Command";
			this.columnHeader9.Width = 192;
			// 
			// customActionMoveDownButton
			// 
			this.customActionMoveDownButton.Location = new System.Drawing.Point(0, 0);
			this.customActionMoveDownButton.Name = "customActionMoveDownButton";
			this.customActionMoveDownButton.Size = new System.Drawing.Size(75, 23);
			this.customActionMoveDownButton.TabIndex = 0;
			// 
			// customActionMoveUpButton
			// 
			this.customActionMoveUpButton.Location = new System.Drawing.Point(0, 0);
			this.customActionMoveUpButton.Name = "customActionMoveUpButton";
			this.customActionMoveUpButton.Size = new System.Drawing.Size(75, 23);
			this.customActionMoveUpButton.TabIndex = 0;
			// 
			// saveCustomActionEditButton
			// 
			this.saveCustomActionEditButton.Location = new System.Drawing.Point(0, 0);
			this.saveCustomActionEditButton.Name = "saveCustomActionEditButton";
			this.saveCustomActionEditButton.Size = new System.Drawing.Size(75, 23);
			this.saveCustomActionEditButton.TabIndex = 0;
			// 
			// cancelCustomActionEditButton
			// 
			this.cancelCustomActionEditButton.Location = new System.Drawing.Point(0, 0);
			this.cancelCustomActionEditButton.Name = "cancelCustomActionEditButton";
			this.cancelCustomActionEditButton.Size = new System.Drawing.Size(75, 23);
			this.cancelCustomActionEditButton.TabIndex = 0;
			// 
			// Arg2TextBox
			// 
			this.Arg2TextBox.Location = new System.Drawing.Point(0, 0);
			this.Arg2TextBox.Name = "Arg2TextBox";
			this.Arg2TextBox.Size = new System.Drawing.Size(100, 20);
			this.Arg2TextBox.TabIndex = 0;
			// 
			// arg1TextBox
			// 
			this.arg1TextBox.Location = new System.Drawing.Point(0, 0);
			this.arg1TextBox.Name = "arg1TextBox";
			this.arg1TextBox.Size = new System.Drawing.Size(100, 20);
			this.arg1TextBox.TabIndex = 0;
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(0, 0);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(100, 23);
			this.label19.TabIndex = 0;
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(0, 0);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(100, 23);
			this.label20.TabIndex = 0;
			// 
			// customActionCommandTextBox
			// 
			this.customActionCommandTextBox.Location = new System.Drawing.Point(0, 0);
			this.customActionCommandTextBox.Name = "customActionCommandTextBox";
			this.customActionCommandTextBox.Size = new System.Drawing.Size(100, 20);
			this.customActionCommandTextBox.TabIndex = 0;
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(0, 0);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(100, 23);
			this.label21.TabIndex = 0;
			// 
			// customActionListView
			// 
			this.customActionListView.Location = new System.Drawing.Point(0, 0);
			this.customActionListView.Name = "customActionListView";
			this.customActionListView.Size = new System.Drawing.Size(121, 97);
			this.customActionListView.TabIndex = 0;
			this.customActionListView.UseCompatibleStateImageBehavior = false;
			// 
			// editCustomActionButton
			// 
			this.editCustomActionButton.Location = new System.Drawing.Point(0, 0);
			this.editCustomActionButton.Name = "editCustomActionButton";
			this.editCustomActionButton.Size = new System.Drawing.Size(75, 23);
			this.editCustomActionButton.TabIndex = 0;
			// 
			// removeCustomActionButton
			// 
			this.removeCustomActionButton.Location = new System.Drawing.Point(0, 0);
			this.removeCustomActionButton.Name = "removeCustomActionButton";
			this.removeCustomActionButton.Size = new System.Drawing.Size(75, 23);
			this.removeCustomActionButton.TabIndex = 0;
			// 
			// addCustomActionButton
			// 
			this.addCustomActionButton.Location = new System.Drawing.Point(0, 0);
			this.addCustomActionButton.Name = "addCustomActionButton";
			this.addCustomActionButton.Size = new System.Drawing.Size(75, 23);
			this.addCustomActionButton.TabIndex = 0;
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(0, 0);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(75, 23);
			this.button4.TabIndex = 0;
			// 
			// mdDesc
			// 
			this.mdDesc.Location = new System.Drawing.Point(0, 0);
			this.mdDesc.Name = "mdDesc";
			this.mdDesc.Size = new System.Drawing.Size(100, 20);
			this.mdDesc.TabIndex = 0;
			// 
			// label27
			// 
			this.label27.Location = new System.Drawing.Point(0, 0);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(100, 23);
			this.label27.TabIndex = 0;
			// 
			// mdRelated
			// 
			this.mdRelated.Location = new System.Drawing.Point(0, 0);
			this.mdRelated.Name = "mdRelated";
			this.mdRelated.Size = new System.Drawing.Size(100, 20);
			this.mdRelated.TabIndex = 0;
			// 
			// label25
			// 
			this.label25.Location = new System.Drawing.Point(0, 0);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(100, 23);
			this.label25.TabIndex = 0;
			// 
			// mdTags
			// 
			this.mdTags.Location = new System.Drawing.Point(0, 0);
			this.mdTags.Name = "mdTags";
			this.mdTags.Size = new System.Drawing.Size(100, 20);
			this.mdTags.TabIndex = 0;
			// 
			// label28
			// 
			this.label28.Location = new System.Drawing.Point(0, 0);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(100, 23);
			this.label28.TabIndex = 0;
			// 
			// mdLink
			// 
			this.mdLink.Location = new System.Drawing.Point(0, 0);
			this.mdLink.Name = "mdLink";
			this.mdLink.Size = new System.Drawing.Size(100, 20);
			this.mdLink.TabIndex = 0;
			// 
			// mdPreReq
			// 
			this.mdPreReq.Location = new System.Drawing.Point(0, 0);
			this.mdPreReq.Name = "mdPreReq";
			this.mdPreReq.Size = new System.Drawing.Size(100, 20);
			this.mdPreReq.TabIndex = 0;
			// 
			// mdContact
			// 
			this.mdContact.Location = new System.Drawing.Point(0, 0);
			this.mdContact.Name = "mdContact";
			this.mdContact.Size = new System.Drawing.Size(100, 20);
			this.mdContact.TabIndex = 0;
			// 
			// mdAuthor
			// 
			this.mdAuthor.Location = new System.Drawing.Point(0, 0);
			this.mdAuthor.Name = "mdAuthor";
			this.mdAuthor.Size = new System.Drawing.Size(100, 20);
			this.mdAuthor.TabIndex = 0;
			// 
			// mdAudience
			// 
			this.mdAudience.Location = new System.Drawing.Point(0, 0);
			this.mdAudience.Name = "mdAudience";
			this.mdAudience.Size = new System.Drawing.Size(100, 20);
			this.mdAudience.TabIndex = 0;
			// 
			// label26
			// 
			this.label26.Location = new System.Drawing.Point(0, 0);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(100, 23);
			this.label26.TabIndex = 0;
			// 
			// label31
			// 
			this.label31.Location = new System.Drawing.Point(0, 0);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(100, 23);
			this.label31.TabIndex = 0;
			// 
			// label30
			// 
			this.label30.Location = new System.Drawing.Point(0, 0);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(100, 23);
			this.label30.TabIndex = 0;
			// 
			// mdVersion
			// 
			this.mdVersion.Location = new System.Drawing.Point(0, 0);
			this.mdVersion.Name = "mdVersion";
			this.mdVersion.Size = new System.Drawing.Size(100, 20);
			this.mdVersion.TabIndex = 0;
			// 
			// label29
			// 
			this.label29.Location = new System.Drawing.Point(0, 0);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(100, 23);
			this.label29.TabIndex = 0;
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point(0, 0);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(100, 23);
			this.label22.TabIndex = 0;
			// 
			// label23
			// 
			this.label23.Location = new System.Drawing.Point(0, 0);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(100, 23);
			this.label23.TabIndex = 0;
			// 
			// mdName
			// 
			this.mdName.Location = new System.Drawing.Point(0, 0);
			this.mdName.Name = "mdName";
			this.mdName.Size = new System.Drawing.Size(100, 20);
			this.mdName.TabIndex = 0;
			// 
			// label24
			// 
			this.label24.Location = new System.Drawing.Point(0, 0);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(100, 23);
			this.label24.TabIndex = 0;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.activityListView);
			this.splitContainer1.Panel1.Controls.Add(this.activityMoveDownButton);
			this.splitContainer1.Panel1.Controls.Add(this.activityMoveUpButton);
			this.splitContainer1.Panel1.Controls.Add(this.saveActivityEditButton);
			this.splitContainer1.Panel1.Controls.Add(this.openDetailsInWordButton);
			this.splitContainer1.Panel1.Controls.Add(this.detailsFileBrowserButton);
			this.splitContainer1.Panel1.Controls.Add(this.addActivityButton);
			this.splitContainer1.Panel1.Controls.Add(this.detailsTextBox);
			this.splitContainer1.Panel1.Controls.Add(this.activityRemoveButton);
			this.splitContainer1.Panel1.Controls.Add(this.label10);
			this.splitContainer1.Panel1.Controls.Add(this.activityEditButton);
			this.splitContainer1.Panel1.Controls.Add(this.activityTextBox);
			this.splitContainer1.Panel1.Controls.Add(this.cancelActivityEditButton);
			this.splitContainer1.Panel1.Controls.Add(this.label11);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.okButton);
			this.splitContainer1.Panel2.Controls.Add(this.pictureBox1);
			this.splitContainer1.Panel2.Controls.Add(this.cancelButton);
			this.splitContainer1.Size = new System.Drawing.Size(608, 341);
			this.splitContainer1.SplitterDistance = 274;
			this.splitContainer1.TabIndex = 16;
			this.splitContainer1.TabStop = false;
			// 
			// openDetailsInWordButton
			// 
			this.openDetailsInWordButton.Location = new System.Drawing.Point(178, 228);
			this.openDetailsInWordButton.Name = "openDetailsInWordButton";
			this.openDetailsInWordButton.Size = new System.Drawing.Size(128, 23);
			this.openDetailsInWordButton.TabIndex = 20;
			this.openDetailsInWordButton.Text = "Open Details in Word";
			this.openDetailsInWordButton.UseVisualStyleBackColor = true;
			this.openDetailsInWordButton.Click += new System.EventHandler(this.openDetailsInWordButton_Click);
			// 
			// listView4
			// 
			this.listView4.CheckBoxes = true;
			this.listView4.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader10,
            this.columnHeader11,
            this.columnHeader12,
            this.columnHeader13});
			this.listView4.Dock = System.Windows.Forms.DockStyle.Top;
			this.listView4.FullRowSelect = true;
			this.listView4.GridLines = true;
			listViewItem2.StateImageIndex = 0;
			this.listView4.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem2});
			this.listView4.Location = new System.Drawing.Point(0, 0);
			this.listView4.Name = "listView4";
			this.listView4.Size = new System.Drawing.Size(577, 215);
			this.listView4.TabIndex = 10;
			this.listView4.UseCompatibleStateImageBehavior = false;
			this.listView4.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Command";
			this.columnHeader10.Width = 138;
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "Host DLL";
			this.columnHeader11.Width = 146;
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = "Class Name";
			this.columnHeader12.Width = 192;
			// 
			// columnHeader13
			// 
			this.columnHeader13.Text = "Type";
			this.columnHeader13.Width = 77;
			// 
			// button10
			// 
			this.button10.Location = new System.Drawing.Point(413, 221);
			this.button10.Name = "button10";
			this.button10.Size = new System.Drawing.Size(75, 23);
			this.button10.TabIndex = 8;
			this.button10.Text = "&Remove";
			this.button10.UseVisualStyleBackColor = true;
			// 
			// button11
			// 
			this.button11.Location = new System.Drawing.Point(494, 221);
			this.button11.Name = "button11";
			this.button11.Size = new System.Drawing.Size(75, 23);
			this.button11.TabIndex = 9;
			this.button11.Text = "&Edit";
			this.button11.UseVisualStyleBackColor = true;
			// 
			// button12
			// 
			this.button12.Location = new System.Drawing.Point(333, 221);
			this.button12.Name = "button12";
			this.button12.Size = new System.Drawing.Size(75, 23);
			this.button12.TabIndex = 7;
			this.button12.Text = "&Add";
			this.button12.UseVisualStyleBackColor = true;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// BPEditUX2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(608, 341);
			this.ControlBox = false;
			this.Controls.Add(this.splitContainer1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "BPEditUX2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Basic Workflow Editor";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Also called directly by leaveActivityEditingMode to refresh the buttons. It is ignored
		/// during editing, so the locked editingActivity cannot change under an open edit.
		/// </summary>
		private void activityListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(activityListView.SelectedItems.Count == 0 || inAdd || inEdit)
				return;

			ListViewItem lvi = activityListView.SelectedItems[0];
			activityTextBox.Text = lvi.Text;
			detailsTextBox.Text = lvi.SubItems[1].Text;

			// The Word button is only useful when a details file is named and the Word executable
			// was found.
			if (detailsTextBox.Text != string.Empty && this.getPathToWord() != string.Empty)
				openDetailsInWordButton.Enabled = true;
			else
				openDetailsInWordButton.Enabled = false;

            activityEditButton.Enabled = true;
			activityRemoveButton.Enabled = true;
			addActivityButton.Enabled = true;
			activityMoveUpButton.Enabled = false;
			activityMoveDownButton.Enabled = false;

			// Example with 3 rows: selecting index 2 enables Up (2 > 1) but not Down (2 is not
			// below 2); selecting index 1 enables Down but not Up, since Up would swap with the
			// Overview at index 0.
			if (activityListView.SelectedIndices[0] > 1)
				activityMoveUpButton.Enabled = true;
			else
				activityMoveUpButton.Enabled = false;

			// Move Down stays disabled for index 0 as well as the last row, and Move Up for index 1
			// as well as 0, so the first activity (the Overview) never moves.
			if (activityListView.SelectedIndices[0] < activityListView.Items.Count - 1 && activityListView.SelectedIndices[0] != 0)
				activityMoveDownButton.Enabled = true;
			else
				activityMoveDownButton.Enabled = false;
			
			// Relies on list rows and workflow.Items sharing indices.
			editingActivity = workflow.Items[activityListView.SelectedIndices[0]];

			if (activityListView.SelectedIndices[0] == 0)
				activityRemoveButton.Enabled = false;
		}

		/// <summary>
		/// The text boxes are cleared so the new activity starts blank. inAdd steers Save toward
		/// appending instead of changing editingActivity.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			enterActivityEditingMode();
			inAdd = true;

			detailsTextBox.Text = string.Empty;
			activityTextBox.Text = string.Empty;
			activityTextBox.Focus();
		}

		/// <summary>
		/// Without a selection there is no editingActivity to change, so editing is not started.
		/// </summary>
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			if (activityListView.SelectedItems.Count == 0)
				return;
			enterActivityEditingMode();
			activityTextBox.Focus();
		}

		/// <summary>
		/// The list row receives the raw text while the workflow receives the encoded form, which
		/// matches what LoadActivities would show after decoding.
		/// </summary>
		private void saveActivityEditButton_Click(object sender, EventArgs e)
		{
			string[] subitems = new string[2];
			// Only the activity name is HTML-encoded before it is stored in the workflow; the list
			// shows it as typed (decoded when loaded), and the details file name is kept as typed.
			subitems[0] = HttpUtility.HtmlEncode(activityTextBox.Text);
			subitems[1] = detailsTextBox.Text;

			if (subitems[0] == null)
				subitems[0] = string.Empty;
			if (subitems[1] == null)
				subitems[1] = string.Empty;

			if (inAdd) 
			{
				BPMWorkflowActivity wAct = new BPMWorkflowActivity();
				wAct.item = subitems[0];
				wAct.details = subitems[1];

				// Arrays have fixed length, so a copy one longer is built, e.g. 3 items become a
				// 4-slot array with the new activity at index 3, always at the end.
				BPMWorkflowActivity[] wActs = new BPMWorkflowActivity[workflow.Items.Length + 1];
				workflow.Items.CopyTo(wActs, 0);
				wActs[workflow.Items.Length] = wAct;
				workflow.Items = wActs;

				ListViewItem xlvi = new ListViewItem(new string[] { activityTextBox.Text, subitems[1] }, -1);
				activityListView.Items.Add(xlvi);
			}
			else 
			{
				// Assigning through editingActivity updates the array element directly; the
				// selected row is then updated to match.
				editingActivity.item=subitems[0];
				editingActivity.details=subitems[1];
				ListViewItem lvi = activityListView.SelectedItems[0];
				lvi.Text = activityTextBox.Text;
				lvi.SubItems[1].Text = detailsTextBox.Text;
			}

			// Leaving editing mode re-runs the selection handler, so the buttons reflect the saved
			// row.
			leaveActivityEditingMode();
			this.activitiesChanged = true;
		}

		/// <summary>
		/// Does nothing with no selection or a single row, and refuses index 0. Otherwise it builds
		/// an array one shorter that skips index i, then picks ii as the row to select next.
		/// </summary>
		private void activityRemoveButton_Click(object sender, System.EventArgs e)
		{
			if (activityListView.SelectedItems.Count == 0)
				return;
			int i = activityListView.SelectedIndices[0];
			int ii = i;
			if (activityListView.Items.Count == 1) return;
			if(i==0)
			{
				MessageBox.Show("The Overview activity cannot be removed");
			}
			else
			{
				DialogResult result = MessageBox.Show("Delete selected Activity?", "Confirm Deletion", MessageBoxButtons.YesNo);
				if (result == DialogResult.No)
					return;

				// remove activity from workflow
				BPMWorkflowActivity[] wActs = new BPMWorkflowActivity[workflow.Items.Length - 1];
				int pos;
				if (i == 0) 
				{
					for(pos=1; pos<activityListView.Items.Count; pos++)
						wActs[pos-1] = workflow.Items[pos];
					ii = 0;
					workflow.Items = wActs;
				}
				// Removing the last row, e.g. i = 3 of 4, copies indices 0 to 2 and selects ii =
				// 2, the new last row.
				if (i == activityListView.Items.Count-1) 
				{
					for(pos=0; pos<activityListView.Items.Count-1; pos++)
						wActs[pos] = workflow.Items[pos];
					ii = i - 1;
					workflow.Items = wActs;
				}
				// Removing a middle row, e.g. i = 1 of 4, copies index 0 and then indices 2 and 3
				// into slots 1 and 2. ii stays 1, which now holds the former row 2.
				if (i > 0 && i < activityListView.Items.Count-1)
				{
					ii = i;
					for(pos=0; pos<i; pos++)
						wActs[pos] = workflow.Items[pos];
					int newpos = i;
					for(int srcpos=i+1; srcpos<activityListView.Items.Count; srcpos++)
						wActs[newpos++] = workflow.Items[srcpos];
					workflow.Items = wActs;
				}

				// remove activity from display
				activityListView.Items[i].Remove();
				// The text boxes are cleared before leaveActivityEditingMode, whose selection
				// refresh returns early when no row is selected.
				activityTextBox.Text = string.Empty;
				detailsTextBox.Text = string.Empty;
				leaveActivityEditingMode();
				// Selecting row ii raises the selection handler, which refills the text boxes and
				// sets editingActivity for that row.
				if (activityListView.Items.Count != 0 )
					activityListView.Items[ii].Selected = true;

				this.activitiesChanged = true;
			}			
		}

		/// <summary>
		/// Swaps the selected activity with the one above it inside the array, then rebuilds the
		/// list from the array so both orders match. Reselecting the moved row keeps the user on
		/// the same activity; the button rules ensure currentPos is at least 2.
		/// </summary>
		private void activityMoveUpButton_Click(object sender, System.EventArgs e)
		{
			int currentPos = activityListView.SelectedIndices[0];
			BPMWorkflowActivity a = workflow.Items[currentPos];
			BPMWorkflowActivity swapper = workflow.Items[currentPos - 1];
			workflow.Items[currentPos - 1] = a;
			workflow.Items[currentPos] = swapper;
			this.activitiesChanged = true;
			this.LoadActivities(false);
			ListViewItem lvi = activityListView.Items[currentPos - 1];
			this.activityListView.Focus();
			lvi.Selected = true;
		}

		/// <summary>
		/// The mirror of moving up. Move Down is enabled only when a row exists below the selection
		/// and the selection is not index 0, so currentPos + 1 stays in range.
		/// </summary>
		private void activityMoveDownButton_Click(object sender, System.EventArgs e)
		{
			int currentPos = activityListView.SelectedIndices[0];
			BPMWorkflowActivity a = workflow.Items[currentPos];
			BPMWorkflowActivity swapper = workflow.Items[currentPos + 1];
			workflow.Items[currentPos + 1] = a;
			workflow.Items[currentPos] = swapper;
			this.activitiesChanged = true;
			this.LoadActivities(false);
			ListViewItem lvi = activityListView.Items[currentPos + 1];
			this.activityListView.Focus();
			lvi.Selected = true;
		}

		/// <summary>
		/// The selected row still holds the pre-edit values, because only Save writes to rows, so
		/// restoring from it discards the typed text. During an add it restores the row that was
		/// selected before Add.
		/// </summary>
		private void cancelActivityEditButton_Click(object sender, System.EventArgs e)
		{
			if(activityListView.SelectedItems.Count > 0)
			{
				ListViewItem lvi = activityListView.SelectedItems[0];
				activityTextBox.Text = lvi.Text;
				detailsTextBox.Text = lvi.SubItems[1].Text;
			}
			else
			{
				activityTextBox.Text = string.Empty;
				detailsTextBox.Text = string.Empty;
			}

			leaveActivityEditingMode();		
		}

		/// <summary>
		/// The list is disabled so the selection, and therefore editingActivity, cannot change
		/// mid-edit; Add, Edit, Remove and the move buttons are off for the same reason.
		/// </summary>
		private void enterActivityEditingMode()
		{
			activityTextBox.ReadOnly = false;
			detailsTextBox.ReadOnly = false;
			inEdit = true;
			saveActivityEditButton.Enabled = true;
			cancelActivityEditButton.Enabled = true;
			activityEditButton.Enabled = false;
			addActivityButton.Enabled = false;
			activityRemoveButton.Enabled = false;
			detailsFileBrowserButton.Enabled = true;
			activityMoveUpButton.Enabled = false;
			activityMoveDownButton.Enabled = false;
			activityListView.Enabled = false;
		}

		/// <summary>
		/// Edit is re-enabled only when the workflow has at least one activity; Remove is
		/// re-enabled here, and the selection handler then disables it again for row 0.
		/// </summary>
		private void leaveActivityEditingMode()
		{
			inEdit = false;
			inAdd = false;
			activityTextBox.ReadOnly = true;
			detailsTextBox.ReadOnly = true;
			saveActivityEditButton.Enabled = false;
			cancelActivityEditButton.Enabled = false;
			if (workflow.Items == null || workflow.Items.Length == 0)
				activityEditButton.Enabled = false;
			else
				activityEditButton.Enabled = true;
			addActivityButton.Enabled = true;
			activityRemoveButton.Enabled = true;
			detailsFileBrowserButton.Enabled = false;
			activityListView.Enabled = true;
			activityListView.Focus();
			activityListView_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Only the bare file name is kept, and it must exist in content\workflow. Picking
		/// D:\docs\Step.mht is accepted only if content\workflow\Step.mht exists, and the field
		/// then reads "Step.mht".
		/// </summary>
		private void detailsFileBrowserButton_Click(object sender, EventArgs e)
		{
			String initialDir = Path.Combine(sourceDir, "content\\workflow");
			openFileDialog1.InitialDirectory = initialDir;
			openFileDialog1.CheckFileExists = true;

			DialogResult result = openFileDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				String selectedFile = Path.Combine(initialDir, openFileDialog1.SafeFileName);
				if (File.Exists(selectedFile))
					this.detailsTextBox.Text = openFileDialog1.SafeFileName;
				else
					MessageBox.Show("Details files must be located in the content\\workflow directory",
						"File Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}

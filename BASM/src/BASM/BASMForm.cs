/*
 * Runs the blueprint assembly pipeline in a modal dialog and writes timestamped progress into a
 * read-only text box. The constructor only stores the directories and flags; all work starts in
 * formShown once the dialog appears. formShown first turns an optional project.workflow.xml into a
 * workflow text file and an mht copy, then packages the project with EVVADEXClass, optionally
 * builds a website with BPATMain, and optionally installs the package through the context's
 * services. EVVADEXClass gets the form itself as its logger, and any exception from any stage is
 * caught and logged before the wait cursor is restored.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Microsoft.SoftwareFactories.Blueprints;
using EVVADEX;
using BPAT;
using System.Xml.Serialization;
using System.Xml;

namespace BASM
{
	/// <summary>
	/// As an EVVADEXLogger, the form is passed to EVVADEXClass, so its messages can reach the same
	/// text box as the form's own LogLine calls.
	/// </summary>
	public class BASMForm : Form, EVVADEXLogger
	{
		/// <summary>
		/// Holds the whole run log; it is multiline, read-only and scrolls vertically, and every
		/// write goes through LogLine.
		/// </summary>
		private System.Windows.Forms.TextBox textBox1;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(638, 221);
            this.textBox1.TabIndex = 0;
            // 
            // BASMForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(638, 251);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BASMForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Blueprints Assembler";
            this.Shown += new System.EventHandler(this.formShown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		private System.ComponentModel.IContainer components = null;
		
		public BASMForm()
		{

			InitializeComponent();

		}

        /// <summary>
        /// Only stores the settings that formShown reads later; no assembly work runs until the
        /// dialog is shown.
        /// </summary>
        public BASMForm(BPMContextBase _context, string _factoryName, string _startupDir, string _sourceDir, string _destDir, bool _buildWeb, bool _autoInstall)
		{
			InitializeComponent();

            context = _context;
            sourceDir = _sourceDir;
            startupDir = _startupDir;
            destDir = _destDir;

            buildWeb = _buildWeb;
            autoInstall = _autoInstall;

            factoryName = _factoryName;
            processRun = false;

            // The wait cursor stays on until formShown finishes, either at its end or on the early
            // return when the workflow fails.
            this.Cursor = Cursors.WaitCursor;
		}

		private string sourceDir, startupDir, destDir;
        private bool buildWeb, processRun, autoInstall;
        private BPMContextBase context;
        private string factoryName;


        /// <summary>
        /// Builds the website into sourceDir\WEB, creating that folder if needed, with BPAT's
        /// config and HTML root taken from folders under startupDir.
        /// </summary>
        private void RunBPAT()
        {
            string bpatConfigDir = "BPATConfig";
            string HRRoot = @"BPATConfig\HTMLRoot";
            EVVADEX.EVVADEXClass.config.Log("Building Website...");

            string HRDestDir = this.sourceDir + @"\WEB";
            if (!System.IO.Directory.Exists(HRDestDir))
                System.IO.Directory.CreateDirectory(HRDestDir);

            // The source is the whole project folder, so the WEB output folder sits inside the
            // tree being read.
            string HRSrcDir = this.sourceDir; 

            BPATMainParam param = new BPATMainParam(System.IO.Path.Combine(this.startupDir, bpatConfigDir),
                System.IO.Path.Combine(this.startupDir, HRRoot),
                HRSrcDir, HRDestDir, "http://www.sample-site.example", EVVADEX.EVVADEXClass.config);

            BPATMain bpat = new BPATMain(param);
            bpat.Go();

            EVVADEX.EVVADEXClass.config.Log("Website build complete, building -WEB.zip");
            string pname = System.IO.Path.Combine(EVVADEX.EVVADEXClass.config.UserSrcDir, EVVADEX.EVVADEXClass.config.UserPackageZipName.Replace("RSS", "WEB"));
        }

        /// <summary>
        /// Appends "time : message", moves the caret to the end and scrolls so the newest line
        /// stays visible. Refresh repaints at once because the pipeline runs inside the Shown
        /// handler and blocks normal painting until it returns.
        /// </summary>
        public void LogLine(string s)
        {
            this.textBox1.Text += DateTime.Now.ToString() + " : " + s + "\r\n";
            this.textBox1.SelectionStart = this.textBox1.Text.Length;
            this.textBox1.ScrollToCaret();
            this.textBox1.Refresh();
        }

		private void button1_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}

		public void formShown(object sender, System.EventArgs e)
		{
            this.processRun = true;
            
            try
            {
                // Process Overview.mht + Activities to create workflow txt + mht
                string content = System.IO.Path.Combine(sourceDir, "content" + System.IO.Path.DirectorySeparatorChar + "workflow");

                // The workflow step runs only when the XML exists; without it the run goes
                // straight to packaging.
                if (System.IO.File.Exists(System.IO.Path.Combine(content, "project.workflow.xml")))
                {
                    // A false result stops the run before packaging, so the cursor is reset here
                    // because this return skips the reset at the end.
                    if (!ProcessXMLFile(content, this.factoryName))
                    {
                        this.LogLine("");
                        this.LogLine("***** Blueprint Assembly Complete - WITH ERRORS *****");
                        this.LogLine("");
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }


                // Process Package
                EVVADEXClass evvadex = new EVVADEXClass(this.startupDir, this.sourceDir, this.destDir, this);

                LogLine("");
                LogLine("-----------------------------------------------------");
                LogLine("");
                // The returned package directory is what auto-install later reads from.
                string packageDir = evvadex.Run();

                // Create the HR
                if (this.buildWeb)
                    this.RunBPAT();

                this.LogLine("");
                LogLine("-----------------------------------------------------");
                LogLine("");

                // Auto Install
                if (this.autoInstall)
                {
                    // With a null context, auto-install is skipped without any message.
                    if(this.context != null)
                    {
                        this.LogLine("Starting Auto Installation...");
                        // localLogger forwards each installer progress message to LogLine.
                        this.context.ContextServices.UpdateFromDirectory(packageDir, new UpdateProgressMessage(localLogger));
                        this.LogLine("Auto Installation Complete");
                    }
                }


                this.LogLine("");
                LogLine("-----------------------------------------------------");
                LogLine("");
                this.LogLine("");
                this.LogLine("***** Blueprint Assembly Complete *****");
                this.LogLine("");
            } 
            catch (Exception ex)
            {
                // Reached from any stage, so later stages do not run. The inner exception is
                // logged on its own line as well.
                this.LogLine(ex.ToString());
                if(ex.InnerException != null)
                    this.LogLine(ex.InnerException.ToString());
                this.LogLine("");
                this.LogLine("***** Blueprint Assembly Complete - WITH ERRORS *****");
                this.LogLine("");
           }

            // Reached after success or after a caught exception.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Always returns true after logging the message.
        /// </summary>
        public bool localLogger(UpdateMessageEventArgs e)
        {
            this.LogLine(e.message);

            return true;
        }

        /// <summary>
        /// Takes a project.workflow.xml file and creates the project.Workflow.txt and .mht 
        /// Blueprints project files from the XML file.
        /// </summary>
        private bool ProcessXMLFile(string baseDir, string projName)
        {
            // All three files live in the workflow folder passed as baseDir.
            string workflow = System.IO.Path.Combine(baseDir, "project.workflow.txt");
            string mht = System.IO.Path.Combine(baseDir, "project.workflow.mht");
            string xmlf = System.IO.Path.Combine(baseDir, "project.workflow.xml");

            this.LogLine("Processsing project.workflow.xml");

            XmlSerializer serializer = new XmlSerializer(typeof(BPMWorkflow));
            BPMWorkflow wf;
            // With XmlResolver null, the reader does not fetch external resources named in the
            // XML.
            using (XmlReader reader = new XmlTextReader(xmlf) { XmlResolver = null })
                wf = (BPMWorkflow)serializer.Deserialize(reader);

            // Old outputs are removed first because the File.Copy below does not overwrite an
            // existing project.workflow.mht.
            if (System.IO.File.Exists(workflow))
                System.IO.File.Delete(workflow);
            if (System.IO.File.Exists(mht))
                System.IO.File.Delete(mht);

            System.IO.StreamWriter fw = new StreamWriter(workflow);

            try
            {
                // A null Items list counts as empty, which leaves an empty workflow text file and
                // a true result.
                foreach (BPMWorkflowActivity a in wf.Items ?? new BPMWorkflowActivity[0])
                {
                    // Matching ignores case, so "Overview" and "OVERVIEW" both select the mht
                    // branch.
                    if (a.item.ToLower() == "overview")
                    {
                        if (!System.IO.File.Exists(System.IO.Path.Combine(baseDir, "Overview.mht")))
                        {
                            this.LogLine("**** ERROR: Overview.MHT missing ****");
                            fw.Close();
                            return false;
                        }
                        this.LogLine("Processing: Overview");
                        System.IO.File.Copy(System.IO.Path.Combine(baseDir, "Overview.mht"), System.IO.Path.Combine(baseDir, "project.workflow.mht"));
                        fw.WriteLine("project.workflow.mht");
                    }
                    else
                    {
                        this.LogLine("Processing: " + a.item);
                        // HTML entities are decoded before ';' is replaced, so "A&amp;B;C" becomes
                        // "A&B - C". This keeps single ';' out of the activity name, away from the
                        // ";;" that introduces details.
                        string line = System.Web.HttpUtility.HtmlDecode(a.item).Replace(@";", @" - ");
                        if (string.IsNullOrEmpty(a.details))
                            fw.WriteLine(line);
                        else
                            fw.WriteLine(line + ";;" + a.details);
                    }
                }
            }
            finally
            {
                // Closes the writer even when a copy or write throws, so the text file is not left
                // open.
                fw.Close();
            }

            this.LogLine("Activity Assembly Complete");

            return true;
        }
    }
}

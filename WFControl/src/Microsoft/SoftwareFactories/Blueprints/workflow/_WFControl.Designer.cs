namespace Microsoft.SoftwareFactories.Blueprints.workflow
{
    partial class _WFControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.workflowList = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.toggleListButton = new System.Windows.Forms.Button();
            this.TypingChangeTimer = new System.Windows.Forms.Timer(this.components);
            this.nextStep_wb = new BPMWebBrowser();
            this.wfWorkflow1 = new WFWorkflow();
            this.panel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // workflowList
            // 
            this.workflowList.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.workflowList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader4});
            this.workflowList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workflowList.FullRowSelect = true;
            this.workflowList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.workflowList.HideSelection = false;
            this.workflowList.Location = new System.Drawing.Point(3, 16);
            this.workflowList.MultiSelect = false;
            this.workflowList.Name = "workflowList";
            this.workflowList.Size = new System.Drawing.Size(348, 283);
            this.workflowList.TabIndex = 0;
            this.workflowList.UseCompatibleStateImageBehavior = false;
            this.workflowList.View = System.Windows.Forms.View.Details;
            this.workflowList.SelectedIndexChanged += new System.EventHandler(this.workflowList_SelectedIndexChanged);
            this.workflowList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.workflowList_ItemCheck);
            // 
            // columnHeader2
            // 
            this.columnHeader2.DisplayIndex = 1;
            this.columnHeader2.Text = "Description";
            this.columnHeader2.Width = 396;
            // 
            // columnHeader4
            // 
            this.columnHeader4.DisplayIndex = 0;
            this.columnHeader4.Text = "Status";
            this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader4.Width = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(961, 302);
            this.panel2.TabIndex = 7;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel1MinSize = 20;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Size = new System.Drawing.Size(961, 302);
            this.splitContainer1.SplitterDistance = 354;
            this.splitContainer1.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.workflowList);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(354, 302);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Activities";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.toggleListButton);
            this.groupBox1.Controls.Add(this.nextStep_wb);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(603, 302);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "     Details";
            // 
            // toggleListButton
            // 
            this.toggleListButton.FlatAppearance.BorderSize = 0;
            this.toggleListButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.toggleListButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toggleListButton.Location = new System.Drawing.Point(-1, -3);
            this.toggleListButton.Margin = new System.Windows.Forms.Padding(0);
            this.toggleListButton.Name = "toggleListButton";
            this.toggleListButton.Size = new System.Drawing.Size(19, 17);
            this.toggleListButton.TabIndex = 1;
            this.toggleListButton.Text = "<";
            this.toggleListButton.UseVisualStyleBackColor = true;
            this.toggleListButton.Click += new System.EventHandler(this.toggleListButton_Click);
            // 
            // TypingChangeTimer
            // 
            this.TypingChangeTimer.Tick += new System.EventHandler(this.TypingChangeTimer_Tick);
            // 
            // nextStep_wb
            // 
            this.nextStep_wb.AllowWebBrowserDrop = false;
            this.nextStep_wb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nextStep_wb.Location = new System.Drawing.Point(3, 16);
            this.nextStep_wb.MinimumSize = new System.Drawing.Size(20, 20);
            this.nextStep_wb.Name = "nextStep_wb";
            this.nextStep_wb.ScriptErrorsSuppressed = true;
            this.nextStep_wb.Size = new System.Drawing.Size(597, 283);
            this.nextStep_wb.TabIndex = 2;
            this.nextStep_wb.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.BPMWebBrowser_Navigating);
            this.nextStep_wb.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.BPMWebBrowser_DocumentCompleted);
            // 
            // wfWorkflow1
            // 
            this.wfWorkflow1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wfWorkflow1.Location = new System.Drawing.Point(0, 0);
            this.wfWorkflow1.Name = "wfWorkflow1";
            this.wfWorkflow1.Size = new System.Drawing.Size(961, 302);
            this.wfWorkflow1.TabIndex = 8;
            this.wfWorkflow1.Visible = false;
            // 
            // _WFControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.wfWorkflow1);
            this.Controls.Add(this.panel2);
            this.Name = "_WFControl";
            this.Size = new System.Drawing.Size(961, 302);
            this.Load += new System.EventHandler(this._WFControl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this._WFControl_Paint);
            this.panel2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ListView workflowList;
        private System.Windows.Forms.Timer TypingChangeTimer;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private BPMWebBrowser nextStep_wb;
        private System.Windows.Forms.Button toggleListButton;
        private WFWorkflow wfWorkflow1;

    }
}

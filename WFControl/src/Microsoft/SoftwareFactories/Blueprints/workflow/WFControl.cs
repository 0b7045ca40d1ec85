using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Microsoft.SoftwareFactories.Blueprints.workflow {
    public delegate void CommandDetected(object source, CommandArgs e);
    public delegate void WFStateUpdated(object source, DataArgs e);
    public delegate void BlueprintInstanceSelected(BlueprintTreeItem bti);
    public partial class _WFControl : UserControl, IBlueprintProcessWorkflowStorageService {
        /// <summary>
        /// These are public delegate fields, not events, so assigning one replaces any earlier
        /// handler. Each is checked for null before it is invoked.
        /// </summary>
        public CommandDetected DetectedCommand = null;
        public WFStateUpdated StateUpdated = null;
        public BlueprintInstanceSelected InstanceChanged = null;

        const string DETAIL_PREFIX = "Details";
        const string DETAIL_EMPTY = DETAIL_PREFIX + " ";
        const string WORKFLOW_DONE = "All tasks completed";
        /// <summary>
        /// This is the Timer interval in milliseconds, applied when the control loads.
        /// </summary>
        const int TYPING_INTERVAL = 500;
        /// <summary>
        /// This placeholder is replaced by a path or URL in the HTML templates below.
        /// </summary>
        const string FILE_TOKEN = "$$FILE$$";
        const string WORKFLOW_SOURCE_STRING = "&lt;pre-loaded string&gt;";
	    const string SYNTH_MISSING_STEPS = "No workflow steps found";
	    const string SYNTH_MISSING_WORKFLOW = "###";
	    /// <summary>
	    /// Parsed by initSteps, this text gives two steps: "Overview;;###" splits to ["Overview",
	    /// "###"], and the second line gives a title-only step.
	    /// </summary>
	    const string SYNTH_STEPS = SYNTH_MISSING_WORKFLOW + "\n" + SYNTH_MISSING_STEPS;
	    const string WORKFLOW_MISSING_HTML = 
			"<span style=\"font-family: Verdana\">Workflow file&nbsp; " + 
			FILE_TOKEN +
			"&nbsp; was not found, could not be opened or was an incorrect format</span>";
	    const string OVERVIEW_MISSING_HTML = 
			"<span style=\"font-family: Verdana\">Overview file&nbsp; " + 
			FILE_TOKEN +
			"&nbsp; was not found or could not be opened</span>";
	    const string DETAIL_MISSING_HTML = 
			"<span style=\"font-family: Verdana\">Workflow Step Details file&nbsp; " + 
			FILE_TOKEN +
			"&nbsp; was not found or could not be opened</span>";

        /// <summary>
        /// Returns source with every FILE_TOKEN replaced by repl; the constant passed in is left
        /// unchanged.
        /// </summary>
        string getCopyAndReplaceFileToken(string source, string repl) {
            return string.Copy(source).Replace(FILE_TOKEN, repl);
        }

        private bool isURL(string s) {
            return 0 < s.IndexOf("://");
        }

        /// <summary>
        /// SYNTH_STEPS contains no FILE_TOKEN, so the result is the two placeholder lines for any
        /// pathname.
        /// </summary>
        private string getSynthString(string pathname) {
            return getCopyAndReplaceFileToken(SYNTH_STEPS, pathname);
        }

        private string getMissingWorkflowString(string pathname) {
            return getCopyAndReplaceFileToken(WORKFLOW_MISSING_HTML, pathname);
        }
        
        private string getMissingOverviewString(string pathname) {
            return getCopyAndReplaceFileToken(OVERVIEW_MISSING_HTML, pathname);
        }

        private string getMissingDetailString(string pathname) {
            return getCopyAndReplaceFileToken(DETAIL_MISSING_HTML, pathname);
        }

        public int WorkflowView {
            set {
            }
        }

        /// <summary>
        /// Counts the completed steps. It is also the zero-based index of the item that
        /// fillListBoxWithSteps selects, clamped to the last item.
        /// </summary>
        int stepsCompleted = 0;
        /// <summary>
        /// Zero-based index of the selected list item, updated by
        /// workflowList_SelectedIndexChanged.
        /// </summary>
        int currentSelectedStep = 0;

        /// <summary>
        /// Get the number of completed workflow steps
        /// </summary>
        public int StepsCompleted {
            get {
                return stepsCompleted;
            }
        }

        /// <summary>
        /// Set from SetupFromFile2 for .xoml files and from SerializeProcessWorkflow.
        /// UnserializeProcessWorkflow decodes it from Base64.
        /// </summary>
        private string currentState;
        public bool ShowCheckBox {
            set {
                // With checkboxes on, user checks go through workflowList_ItemCheck and set
                // stepsCompleted.
                workflowList.CheckBoxes = value;
            }
        }

        /// <summary>
        /// Get the number of steps
        /// </summary>
        public int StepsCount {
            get {
                // This is maxStep, the last index into steps. The Overview item sits at index 0,
                // so with 4 items the value is 3.
                return maxStep;
            }
        }

        /// <summary>
        /// Takes a one-based step number and converts it to a zero-based list index. Steps above
        /// maxStep + 1 (the last item) are clamped to it, and 0 or negative values select item 0.
        /// With maxStep 0 nothing is selected.
        /// </summary>
        private void selectMaybe(int StepNumber) {
           int sn = (StepNumber > maxStep + 1) ? maxStep + 1 : StepNumber;
           if(0 > --sn) sn = 0;
           if(maxStep > 0) {
               // Selecting an item raises SelectedIndexChanged, which loads the item's details and
               // updates currentSelectedStep.
               if(!workflowList.Items[sn].Selected) {
                    workflowList.Items[sn].Selected = true;
               }
            }
        }


        //
        // the currently selected step, one-based as the setter takes it
        //
        public int SelectedStep {
            get {
                // Converts back to one-based form. Because the getter adds 1 and the setter
                // subtracts 1, SelectedStep++ moves from index i to i+1, and SelectedStep-- on the
                // first item passes 0 to selectMaybe, which keeps index 0.
                return currentSelectedStep + 1;
            }
            set {
                selectMaybe(value);
            }
        }

        public string SelectedStepText {
            get {
                // Title of the selected step. This requires the step's array to have at least one
                // element.
                return ((string[])steps[currentSelectedStep])[0];
            }
        }

        public string NextStepText {
            get {
                return _getNextStepText();
            }
        }

        private string _getNextStepText() {
            string text = WORKFLOW_DONE;
            try {
                // Gives the title of the item after the one at stepsCompleted. For example, with 3
                // items and stepsCompleted 1 it is item 2's title; with stepsCompleted 2, index 3
                // is out of range, the ArrayList throws, and WORKFLOW_DONE is kept.
                int idx = stepsCompleted + 1;
                if(1 > idx) idx = 1;
                text = ((string[])steps[idx])[0];
            }
            catch { }
            return text;
        }

        /// <summary>
        /// The max step index 
        /// </summary>
        protected int maxStep = 0;

        /// <summary>
        /// The workflow steps array.  Each step has item 0
        /// as the title and item 1 as the detail
        /// </summary>
        protected ArrayList steps = null;

        /// <summary>
        /// Must be non-null before fillListBoxWithSteps runs, because that method resolves the
        /// first title, which is "Overview" after parsing and therefore not a URL.
        /// </summary>
        I_WFUX_resolver _resolver = null;
        
        string lastWorkflowFile = string.Empty;

        public _WFControl() {
            // failsafeSteps runs right after the designer setup, so steps holds placeholder
            // entries before any setup call.
            InitializeComponent();
            failsafeSteps();
            try {
                ImageList ilist = new ImageList();
                // Paths are relative to the process's current directory. The image order gives
                // indices 0, 1 and 2, which fillListBoxWithSteps uses. If a file is missing, the
                // exception is swallowed and the list has no images.
                ilist.Images.Add(Image.FromFile("RedCircle.gif"));
                ilist.Images.Add(Image.FromFile("GreenCircle.gif"));
                ilist.Images.Add(Image.FromFile("ClearCircle.gif"));
                workflowList.SmallImageList = ilist;
                workflowList.Columns[0].Width = workflowList.Width;
            }
            catch {
            }
        }

        private void failsafeSteps() {
            // Reuses the existing list when there is one, so any other holder of the reference
            // sees the same contents.
            if(null == steps) steps = new ArrayList();
            steps.Clear();
	        steps.Add ( new String[] { SYNTH_MISSING_WORKFLOW } ) ;
	        steps.Add ( new String[] { SYNTH_MISSING_STEPS } ) ;
        }

        TabPage lastSelectedTab = null;

        public void SetupFromFile2(string pathname, string currentState, I_WFUX_resolver resolver, object eventCallbackObject,BlueprintTreeItem activeBlueprints) {
            // The extension test ignores case, so ".XOML" also takes the workflow-designer branch.
            if (pathname.EndsWith(".xoml",StringComparison.OrdinalIgnoreCase))
            {
                panel2.Visible = false;
                // Stored so that UnserializeProcessWorkflow can hand this state to wfWorkflow1,
                // which receives this control as its storage service.
                this.currentState=currentState;
                wfWorkflow1.Visible = true;
                wfWorkflow1.Initialize(pathname, currentState, this, new BlueprintProcessWorkflowLinkHandler(LinkHandler), new BlueprintCodeDependencyHandler(CodeDependencyHandler), resolver, activeBlueprints, new BlueprintInstanceChangeHandler(BPInstanceSelected));

            }
            else {
                panel2.Visible = true;
                wfWorkflow1.Visible = false;
                // Text workflows always start with zero completed steps here.
                SetupFromFile (pathname, 0, resolver, eventCallbackObject);
            }
            // Stored in both branches, so command links from either view carry this object.
            this._eventCallbackObject = eventCallbackObject;
        }

        public void SetupFromFile(string pathname, int stepsDone, I_WFUX_resolver resolver, object eventCallbackObject) {
            string text = null;
            try { 
                text = LoadFileAsString(pathname); 
            }
            catch {
                // Any read failure, such as a missing file or denied access, yields the
                // placeholder steps instead of an exception.
                text = getSynthString(pathname);
            }
            // This call resolves to the public four-argument overload, so pathname is taken as its
            // callback object and is replaced on the next line, and lastWorkflowFile becomes
            // WORKFLOW_SOURCE_STRING.
            SetupFromString(text, stepsDone, resolver, pathname/*this parameter is ignored*/);
            this._eventCallbackObject = eventCallbackObject;
        }


        public void SetupFromString(string theStepsAsString, int stepsDone, I_WFUX_resolver resolver, object eventCallbackObject) {
            SetupFromString(theStepsAsString, "", stepsDone, resolver, WORKFLOW_SOURCE_STRING, eventCallbackObject);
            this._eventCallbackObject = eventCallbackObject;
        }

        object _eventCallbackObject;
        private void SetupFromString(string theStepsAsString, string currentState, int stepsDone, I_WFUX_resolver resolver, string lastFN, object eventCallbackObject) {
            _resolver = resolver;
            lastWorkflowFile = lastFN;
            initSteps(theStepsAsString);            
            // Clamps stepsDone to 0..steps.Count. For example, with 4 steps, 9 becomes 4 and -2
            // becomes 0. A value equal to the count is later mapped to the last item by
            // fillListBoxWithSteps.
            stepsCompleted = (0 > stepsDone) ? 0 : ((stepsDone > steps.Count) ? (steps.Count) : stepsDone) ;
            maxStep = steps.Count - 1;
            // This must come after steps, stepsCompleted, maxStep and _resolver are set, because
            // the fill reads all of them.
            fillListBoxWithSteps();
            this._eventCallbackObject = eventCallbackObject;
        }

        private void initSteps(string theStepsAsString) {
            string[] elts = null;
            char[] delim = { '\n' };
            // Removing '\r' makes CRLF and LF files split the same way, and blank lines are then
            // dropped by RemoveEmptyEntries.
            theStepsAsString = theStepsAsString.Replace("\r", "");
            elts = theStepsAsString.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            steps = new ArrayList();
            // The repeated ';' still splits on each single ';', and the empty piece between ";;"
            // is removed. For example, "Overview;;intro.htm" gives ["Overview", "intro.htm"].
            delim = new char[] { ';' , ';' };
            if (0 < elts.Length)
                elts[0] = "Overview;;" + elts[0];
            foreach(string step in elts) {
                // A line made only of ';' characters gives an empty array, which later lookups of
                // element 0 cannot handle.
                steps.Add(step.Split(delim, StringSplitOptions.RemoveEmptyEntries));
            }
            // Text with no steps at all gets the placeholder steps, as before a setup call.
            if (0 == steps.Count)
                failsafeSteps();
            validateSteps();
        }

        void validateSteps() {
            // This check exists only in debug builds; release builds skip it.
            System.Diagnostics.Debug.Assert(!(steps == null));
        }
        
        private void overviewNavigate(string url) {
        }

        protected void fillListBoxWithSteps() {
            workflowList.Items.Clear();
            string title = ((string[])steps[0])[0];
            // The resolver is called with the overview search type for any title that is not a
            // URL.
            string pathname = isURL(title) ? title : _resolver.ResolvePathname(title, SearchType.overview);
            // Set while items are added so that workflowList_ItemCheck ignores any check changes
            // raised during the fill.
            processingCheck = true;
            for (int i = 0; i < steps.Count; i++) {
                string txt = ((string[])steps[i])[0];
                ListViewItem lvi;
                // Image choice by index: odd gives 0, index 4 gives 2, and other even indices give
                // 1. For indices 0 to 5 this is 1, 0, 1, 0, 2, 0.
                if ((i & 1) != 0) {
                    lvi = new ListViewItem(txt, 0);
                }
                else if (i == 4) {
                    lvi = new ListViewItem(txt, 2);
                }
                else {
                    lvi = new ListViewItem(txt, 1);
                }
                lvi.SubItems.Add(txt);
                workflowList.Items.Add(lvi);

            }
            processingCheck = false;
            // The list is never empty here, because initSteps falls back to placeholder steps.
            // With 4 items and stepsCompleted 4, item 3 is selected.
            int selstep = stepsCompleted;
            if (!(stepsCompleted < workflowList.Items.Count))
                selstep = workflowList.Items.Count - 1;
            workflowList.Items[selstep].Selected = true;
            // Details are loaded directly for the chosen step, in addition to any load from the
            // selection event.
            resolveLink((string[])steps[selstep]);
            renameNextStepTab(selstep + 1);
        }

        /// <summary>
        /// Open and read errors propagate to the caller; only errors from closing the reader are
        /// swallowed.
        /// </summary>
        protected string LoadFileAsString(string fileName) {
            string text = "";
            StreamReader sr = null;
            try {
                sr = new StreamReader(fileName);
                text = sr.ReadToEnd();
            }
            finally {
                try { if (null != sr) sr.Close(); }
                catch { }
            }
            return text;
        }

        private void _WFControl_Load(object sender, EventArgs e) {
            TypingChangeTimer.Interval = TYPING_INTERVAL;
        }

        private void _WFControl_Paint(object sender, PaintEventArgs e) {

            // The handler removes itself, so this runs on the first paint only. If a setup ran
            // before that paint, the item chosen from stepsCompleted is replaced by the first
            // item.
            Paint -= new PaintEventHandler(_WFControl_Paint);
            foreach (ListViewItem lvi in workflowList.SelectedItems)
                lvi.Selected = false;

            SelectedStep = 1;
        }


        private void workflowList_SelectedIndexChanged(object sender, System.EventArgs e) {
            int stepIdx = 0;
            // MultiSelect is off, so at most one index is visited. With nothing selected, as
            // during a deselect, currentSelectedStep drops to 0 and no details are loaded.
            foreach (int idx in workflowList.SelectedIndices) {
                resolveLink((string[])steps[stepIdx = idx]);
            }
            renameNextStepTab(stepIdx);
            currentSelectedStep = stepIdx;
        }

        private void workflowList_ItemCheck(object sender, ItemCheckEventArgs e) {
            // The flag blocks re-entry, because processCheck changes other items' Checked state,
            // which raises ItemCheck again. DoEvents runs those queued events while the flag is
            // still set, so they are ignored.
            if (!processingCheck) {
                processingCheck = true;
                // Both Checked and Indeterminate count as checked.
                processCheck(e.Index, e.NewValue != CheckState.Unchecked);
                Application.DoEvents();
                processingCheck = false;
            }
        }

        private void bindingNavigatorMoveLastItem_Click(object sender, EventArgs e) {
            SelectedStep = maxStep + 1;
        }

        private void bindingNavigatorMoveNextItem_Click(object sender, EventArgs e) {
            SelectedStep++;
        }

        private void bindingNavigatorMovePreviousItem_Click(object sender, EventArgs e) {
            SelectedStep--;
        }

        private void bindingNavigatorMoveFirstItem_Click(object sender, EventArgs e) {
            SelectedStep = 1;
        }


        private void bindingNavigatorPositionItem_KeyPress(object sender, KeyPressEventArgs e) {
            TypingChangeTimer.Stop();
            if (!(char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar))) { e.Handled = true; }
            TypingChangeTimer.Start();
        }

        private void TypingChangeTimer_Tick(object sender, EventArgs e) {
            TypingChangeTimer.Stop();
            try {
            }
            catch { }
        }

        private void BPMWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            BPMWebBrowser bpmwb = sender as BPMWebBrowser;
            if (BPMWebBrowser.NavState.fail == bpmwb.NavigateResult) {
                bpmwb.DocumentText = bpmwb.Tag as string;
            }
        }

        bool processingCheck = false;
        private void processCheck(int idx, bool newValue) {
            // All items before idx are checked and all after it are unchecked; the clicked item
            // takes its new value from the pending ItemCheck itself. For example, with 5 items and
            // index 2 checked, items 0 and 1 become checked and items 3 and 4 unchecked.
            foreach (ListViewItem lvi in workflowList.Items) {
                if (lvi.Index < idx) {
                    lvi.Checked = true;
                }
                else if (lvi.Index == idx) {
                    processHit(idx, workflowList.Items.Count, newValue);
                }
                else {
                    lvi.Checked = false;
                }
            }
        }

        /// <summary>
        /// Note: we must acknowledge that the checked item has been selected even if the item
        /// is alreay checked.
        /// </summary>
        private void processHit(int idx, int count, bool newVal) {
            int selIdx = 0;
            if (newVal) {
                selIdx = idx;
            }
            else {
                selIdx = idx - 1;
            }
            // Checking index 2 sets stepsCompleted to 3, and unchecking it sets 2, so everything
            // before the clicked item counts as done.
            stepsCompleted = selIdx + 1;
            workflowList.Items[idx].Selected = true;
        }

        void renameNextStepTab(int step) {
        }

        private void syncNavigator(BindingNavigator nav) {
            // These comparisons use the zero-based currentSelectedStep, and the count text shows
            // maxStep.
            nav.MoveFirstItem.Enabled = currentSelectedStep > 1;
            nav.MoveLastItem.Enabled = currentSelectedStep < maxStep;
            nav.MoveNextItem.Enabled = currentSelectedStep < maxStep;
            nav.MovePreviousItem.Enabled = currentSelectedStep > 1;
            nav.PositionItem.Text = currentSelectedStep.ToString();
            nav.CountItem.Text = "of " + maxStep.ToString();
            nav.Enabled = true;
        }

        private void initNavigator(BindingNavigator nav) {
            nav.MoveFirstItem.Enabled = true;
            nav.MoveLastItem.Enabled = true;
            nav.MoveNextItem.Enabled = true;
            nav.MovePreviousItem.Enabled = true;
            nav.PositionItem.Enabled = true;
            nav.CountItem.Enabled = true;
            nav.Enabled = true;
        }

        private void resolveURL(string url) {
            if (isURL(url)) {
                // Tag holds fallback HTML that names the target. It is set before Navigate so
                // BPMWebBrowser_DocumentCompleted can show it if navigation fails.
                nextStep_wb.Tag = getMissingDetailString(url);
                nextStep_wb.Navigate(url);
            }
            else {
                string pathname = null;
                // Rooted paths are used as given, and relative names go through the resolver with
                // the detail search type.
                if (Path.IsPathRooted(url)) {
                    pathname = url;
                }
                else {
                    pathname = _resolver.ResolvePathname(url, SearchType.detail);
                }
                nextStep_wb.Tag = getMissingDetailString(pathname);
                nextStep_wb.Navigate(pathname);
            }
        }

        /// <summary>
        /// resolve a step.
        /// </summary>
        private void resolveLink(string[] step) {
            // Only two-part steps have a detail target. Title-only steps and steps with three or
            // more parts show an empty page.
            if (step.Length == 2) {
                resolveURL(step[1].Trim());
            }
            else {
                nextStep_wb.DocumentText = "<span style=\"font-family: Verdana\"></span>";
            }
        }

        private void BPMWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            if (HandleCommandLink(e.Url.OriginalString))
                e.Cancel = true;


        }

        bool HandleCommandLink(string linkValue)
        {
            // Lower-casing makes the scheme test case-insensitive, but the "debug" comparison
            // below is case-sensitive.
            if (linkValue.ToLower().StartsWith("blueprints://"))
            {
                try
                {
                    string[] cmdsplit = linkValue.Split('/');
                    CommandArgs args;
                    if (cmdsplit[2] == "debug")
                    {
                        MessageBox.Show("Executing command: " + linkValue);
                        args = new CommandArgs(cmdsplit[3], _eventCallbackObject);
                    }
                    else
                    {
                        args = new CommandArgs(cmdsplit[2], _eventCallbackObject);
                    }
                    if (DetectedCommand != null)
                        DetectedCommand(this, args);
                    // Returns true whenever the command was parsed, even if no handler is
                    // attached.
                    return true;
                }
                catch
                {
                    //Shouldn't really happen, if in blueprints:// scheme
                }
            }

            return false; 
        }

        private void tabControl2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void toggleListButton_Click(object sender, EventArgs e) {
            // Collapses or restores the step list, and the button arrow shows which way the next
            // click moves the pane.
            if (splitContainer1.Panel1Collapsed) {
                splitContainer1.Panel1Collapsed = false;
                toggleListButton.Text = "<";

            }
            else {
                splitContainer1.Panel1Collapsed = true;
                toggleListButton.Text = ">";

            }
            workflowList.Focus();
        }

        /// <summary>
        /// Passed to wfWorkflow1 as its instance-change handler, and forwards the selection to
        /// InstanceChanged.
        /// </summary>
        public void BPInstanceSelected(BlueprintTreeItem bti) {
            if (InstanceChanged != null)
                InstanceChanged(bti);
        }

        #region IBlueprintProcessWorkflowStorageService Members

        public bool LinkHandler(Uri target, bool activityIsBlocked)
        {
            if (activityIsBlocked)
            {
                MessageBox.Show("This activity is blocked.  Click the Details button for more information");
                return false;
            }
            else
                return HandleCommandLink(target.OriginalString);
        }

        public bool CodeDependencyHandler(List<string> dependencies, out string dependencyDetails)
        {
            dependencyDetails = null;
            // The first dependency whose text contains "Task4CodeDependency" (case-sensitive)
            // fails the check. An empty list returns true with null details.
            foreach (string dependency in dependencies)
            {
                if (dependency.Contains("Task4CodeDependency"))
                {
                    dependencyDetails = "Code dependency not met";
                    return false;
                }
            }

            return true;
        }

        public void SerializeProcessWorkflow(Guid instanceId, MemoryStream source)
        {
            byte[] temparray = source.ToArray();
            // ToArray copies the whole buffer whatever Position is, and the rewind leaves the
            // stream at its start for the caller.
            source.Position = 0;
            string state = Convert.ToBase64String(temparray);

            temparray = Convert.FromBase64CharArray(state.ToCharArray(), 0, state.Length);

            // Only one state is kept, so each save overwrites the previous one, whatever the
            // instance.
            currentState = state;

            if (this.StateUpdated != null)
                this.StateUpdated(null, new DataArgs(instanceId.ToString(), state));
        }


        public MemoryStream UnserializeProcessWorkflow(Guid instanceId)
        {
            // instanceId is not used; the single stored state is returned. A null or non-Base64
            // value throws inside the try and yields null.
            string state = currentState;
            byte[] temparray;
            MemoryStream result = null;
          
            try
            {
                temparray = Convert.FromBase64CharArray(state.ToCharArray(), 0, state.Length);
                result = new MemoryStream(temparray);
            }
            catch
            {
                // Workflow wasn't stored in B64 format...
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Maps a step or overview name to a path or URL. Shown callers use the overview and detail
        /// search types.
        /// </summary>
        public interface I_WFUX_resolver {
            string ResolvePathname(string target, SearchType st);
        }

        public enum SearchType {
            notset,
            overview,
            steps,
            detail
        }
   }

    public class CommandArgs : EventArgs
    {
        public string Command;
        public object eventCallbackObject;

        public CommandArgs()
        {
        }

        public CommandArgs(string cmd, object callbackObject)
        {
            this.Command = cmd;
            this.eventCallbackObject = callbackObject;
        }
    }

    public class DataArgs : EventArgs
    {
        /// <summary>
        /// The Base64 workflow state, keyed by WFKey, which holds the instance id string as raised
        /// by SerializeProcessWorkflow.
        /// </summary>
        public string WFData;
        public string WFKey;
        
        public DataArgs()
        {
        }

        public DataArgs(string key, string dataValue)
        {
            this.WFKey = key;
            this.WFData = dataValue;
        }
    }

}

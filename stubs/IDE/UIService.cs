// Stand-in for the IDE's UI service, which it hands to plug-ins: dialogs and messages are shown
// with WinForms; what the project never calls does nothing.
using System;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Microsoft.VisualStudio.Shell
{
    /// <summary>
    /// Shows messages and errors in WinForms message boxes with no owner window and shows forms
    /// modally; the other IUIService members change nothing and return false or null.
    /// </summary>
    public class UIService : IUIService
    {
        private readonly Hashtable styles = new Hashtable();

        public IDictionary Styles { get { return styles; } }

        public DialogResult ShowDialog(Form form)
        {
            return form.ShowDialog();
        }

        public void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        public void ShowMessage(string message, string caption)
        {
            MessageBox.Show(message, caption);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, caption, buttons);
        }

        public void ShowError(string message)
        {
            MessageBox.Show(message);
        }

        public void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message);
        }

        public void ShowError(Exception ex, string message)
        {
            MessageBox.Show(message + ": " + ex.Message);
        }

        public bool CanShowComponentEditor(object component) { return false; }
        public IWin32Window GetDialogOwnerWindow() { return null; }
        public void SetUIDirty() { }
        public bool ShowComponentEditor(object component, IWin32Window parent) { return false; }
        public bool ShowToolWindow(Guid toolWindow) { return false; }
    }
}

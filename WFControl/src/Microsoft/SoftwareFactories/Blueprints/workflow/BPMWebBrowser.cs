/*
 * Extends the WinForms web browser with a three-way navigation status. It reports busy while the
 * control is still loading. After that it reports fail if the page title matches a title the
 * browser shows for a canceled or undisplayable page, and success otherwise.
 */
using System;
using System.Windows.Forms;

namespace Microsoft.SoftwareFactories.Blueprints.workflow
{
    public class BPMWebBrowser : WebBrowser
    {
       const string CANCELED_TITLE = "Navigation Canceled";
       const string CANNOT_DISPLAY_TITLE = "Internet Explorer cannot display the webpage";
        static string[] loadErrorStrings = new string[] { CANCELED_TITLE, CANNOT_DISPLAY_TITLE };

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


         static bool isErrorTitle(string val)
        {
            bool ret = false;
            foreach (String toCheck in loadErrorStrings)
            {
                // The title is trimmed but compared whole and case-sensitively, so a title that
                // merely contains one of these strings counts as success.
                if (  0 == val.Trim().CompareTo(toCheck))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        public enum NavState
        {
            fail = -1,
           busy = 0,
            success = 1
        }


        public NavState NavigateResult
        {
            get
            {
                NavState ret = NavState.busy;
                if (IsBusy == false)
                {
                    ret = isErrorTitle( DocumentTitle)  ? NavState.fail : NavState.success;
                }
                return ret;
            }
        }
    }
}

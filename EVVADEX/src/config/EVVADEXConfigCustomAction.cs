/*
 * Holds a custom action's command name and argument as read-only values set by the constructor.
 */
namespace EVVADEX.config
{
    public class EVVADEXConfigCustomAction
    {
        private string _command = string.Empty;
        private string _arg = string.Empty;

        /// <summary>
        /// Both values are stored as given, nulls included.
        /// </summary>
        internal EVVADEXConfigCustomAction(string guid, string command, string arg)
        {
            _command = command;
            _arg = arg;
        }

        internal string Command
        {
            get { return _command; }
        }

        internal string Arg
        {
            get { return _arg; }
        }
    }
}

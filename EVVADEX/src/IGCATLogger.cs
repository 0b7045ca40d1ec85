/*
 * Declares two logging contracts, one for plain lines and one for messages and exceptions.
 */
using System;

namespace EVVADEX
{
    public interface EVVADEXLogger
    {
        void LogLine(string s);
    }
    public interface IGCATLog
    {
        void Log(string message);
        void LogException(Exception e);
    }
}

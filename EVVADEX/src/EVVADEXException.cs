using System;
using Xceed.Zip.Admin;
using Xceed.Zip;
using Xceed.FileSystem;

namespace EVVADEX
{
    /// 
    /// The general, stuff happened in our code exception
    /// 
    internal class EVVADEXException : System.Exception
    {
        /// <summary>
        /// Only the message is kept; no inner exception is carried along.
        /// </summary>
        internal EVVADEXException(string message) : base(message) { }
    }
}

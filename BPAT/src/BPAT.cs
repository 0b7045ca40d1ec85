/*
 * Defines the exceptions raised by BPAT operations, all derived from one base so callers can catch
 * every BPAT failure with one handler or pick out a specific kind by type. Each derived type pairs
 * a fixed default message with three constructors: no arguments, an inner exception only, or a
 * custom message with an inner exception. The first two supply the default message, and all three
 * forward to the base's message-and-inner constructor, which hands both to System.Exception.
 */
using System;
using System.IO;

namespace BPAT
{
    /// <summary>
    /// Both constructors are protected, so this type is thrown only through one of its subclasses.
    /// </summary>
    public class BPATException : Exception
    {
        /// <summary>
        /// Leaves message and inner exception at System.Exception's defaults; every subclass here
        /// chains to the two-argument constructor instead.
        /// </summary>
        protected BPATException()
        { }

        /// <summary>
        /// ie may be null, as each subclass's parameterless constructor passes it.
        /// </summary>
        protected BPATException(string msg, System.Exception ie)
            : base(msg,ie)
        { }
    }

    public class BPATGeneralException : BPATException
    {
        /// <summary>
        /// Private here, while the other subclasses expose their default message as a public
        /// constant that callers can compare against.
        /// </summary>
        private const String MSG_STR = "An exception occurred during  a BPAT operation.";
        
        /// <summary>
        /// Uses the default message and records no inner exception.
        /// </summary>
        public BPATGeneralException()
            : base(MSG_STR, null)
        { }

        /// <summary>
        /// Wraps a caught exception under the default message, keeping it as InnerException.
        /// </summary>
        public BPATGeneralException(Exception ie)
            : base(MSG_STR, ie)
        { }

        /// <summary>
        /// The caller's message replaces MSG_STR entirely; ie is still kept as the inner exception.
        /// </summary>
        public BPATGeneralException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATSourceDirException : BPATException
    {
        /// <summary>
        /// Public so callers can reuse or match this default text, as with the other public MSG_STR
        /// constants.
        /// </summary>
        public const String MSG_STR = "A required Source Directory was not found";

        public BPATSourceDirException()
            : base(MSG_STR, null)
        { }

        public BPATSourceDirException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATSourceDirException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATDestDirException : BPATException
    {
        public const String MSG_STR = "There was an error creating an empty the target directory";

        public BPATDestDirException()
            : base(MSG_STR, null)
        { }

        public BPATDestDirException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATDestDirException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATCreateDirException : BPATException
    {
        public const String MSG_STR = "There was an error creating a sub-directory";

        public BPATCreateDirException()
            : base(MSG_STR, null)
        { }

        public BPATCreateDirException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATCreateDirException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATFileCopyException : BPATException
    {
        public const String MSG_STR = "There was an error copying files";

        public BPATFileCopyException()
            : base(MSG_STR, null)
        { }

        public BPATFileCopyException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATFileCopyException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATMhtConvertException : BPATException
    {
        /// <summary>
        /// Default text used by the parameterless and inner-only constructors below; the
        /// custom-message constructor ignores it.
        /// </summary>
        public const String MSG_STR = "There was an error converting an MHT file to html";

        public BPATMhtConvertException()
            : base(MSG_STR, null)
        { }

        public BPATMhtConvertException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATMhtConvertException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATMissingFileException : BPATException
    {
        public const String MSG_STR = "A required file was not found ";

        public BPATMissingFileException()
            : base(MSG_STR, null)
        { }

        public BPATMissingFileException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATMissingFileException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATLoadWorkflowTxtException : BPATException
    {
        public const String MSG_STR = "An error occured loading Project.workflow.txt";

        public BPATLoadWorkflowTxtException()
            : base(MSG_STR, null)
        { }

        public BPATLoadWorkflowTxtException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATLoadWorkflowTxtException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATHtmlWriteException : BPATException
    {
        public const String MSG_STR = "There was an error writing the output of an HTML template";

        public BPATHtmlWriteException()
            : base(MSG_STR, null)
        { }

        public BPATHtmlWriteException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATHtmlWriteException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }

    public class BPATSupportUriException : BPATException
    {
        public const String MSG_STR = "An error occured while resolving the support Uri.";

        public BPATSupportUriException()
            : base(MSG_STR, null)
        { }

        public BPATSupportUriException(Exception ie)
            : base(MSG_STR, ie)
        { }

        public BPATSupportUriException(string msg, System.Exception ie)
            : base(msg, ie)
        { }
    }
}

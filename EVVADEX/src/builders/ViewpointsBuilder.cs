/*
 * Supplies the base builder with the default viewpoints file name and adds nothing else.
 */
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace EVVADEX.builders
{
    ///
    /// an class that can process viewpoint files
    /// 
    internal class ViewpointsBuilder : EVVADEXBuilder
    {
        internal ViewpointsBuilder()
            : base(token_default)
        { }
        private string newName = string.Empty;
        /// <summary>
        /// Static, so it is set before the constructor reads it.
        /// </summary>
        private static string token_default = EVVADEXDefaults.ViewpointsFileName;
    }
}

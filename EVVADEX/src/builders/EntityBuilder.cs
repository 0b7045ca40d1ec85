/*
 * Turns a name, URL and GUID into one entity element string and hands it to the base builder
 * through addString.
 */
namespace EVVADEX.builders
{
    using System;
    using System.Text;

    /// <summary>
    /// This hierarchically densifys the entity of package 
    /// contents to contain an containmentype tags
    ///
    /// </summary>   

    internal class EntityBuilder : EVVADEXBuilder
    {
        private static string template = "<entity name=\"$$NAME$$\"\r\nurl=\"$$URL$$\"\r\nGUID=\"$$GUID$$\"/>";
        private static string token_default = "<!-- $$ENTITY -->";

        internal EntityBuilder()
            : base(token_default)
        {
        }

        internal Guid AddEntity(string name, string url, string guid) 
        {
            Guid newGuid = Guid.Empty;
            StringBuilder  newEntity = new StringBuilder(template);

            if (name == null || name.Length == 0) 
                throw new Exception ( "No entity  specified");

            if (url == null || url.Length == 0) 
                throw new Exception ( "No entity URL specified");


            // A missing guid gets a new one in the default hyphenated form. A supplied guid is
            // parsed first, so an invalid one throws FormatException before anything is added.
            if (guid == null || guid.Length == 0) 
                guid = Guid.NewGuid().ToString();

            newGuid = new Guid (guid);

            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes with XML entities so
            // the values can sit inside attributes. The guid is not escaped because it has already
            // parsed as a Guid.
            newEntity.Replace ("$$NAME$$", System.Security.SecurityElement.Escape(name));
            newEntity.Replace ("$$URL$$", System.Security.SecurityElement.Escape(url));
            newEntity.Replace ("$$GUID$$", guid);

            addString(newEntity.ToString());

            return newGuid;
        }
    }
}

/*
 * Installs packages by chained routes: each feed enclosure is downloaded to a temporary zip,
 * unpacked into a new temporary folder, and that folder is installed by
 * BPMContextServices.UpdateFromDirectory. Every progress step is logged and answered with true, so
 * no install stops early. Temporaries are removed in finally blocks even when a step throws.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>Installs packages from a folder, a package zip or an RSS feed of package zips.</summary>
    public static class BPMTestStub
    {
        public static void testBPMUpdate(string dir)
        {
            new BPMContextServices().UpdateFromDirectory(dir, e => { BPMServices.Log(e.message); return true; });
        }

        public static void testBPMZipUpdate(string zip)
        {
            // A new GUID per call gives an empty folder, since ExtractToDirectory throws when a
            // file already exists.
            string dir = Path.Combine(Path.GetTempPath(), "bpm-" + Guid.NewGuid().ToString("N"));
            try
            {
                ZipFile.ExtractToDirectory(zip, dir);
                testBPMUpdate(dir);
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        /// <summary>The feed is a path or a URL; each item's enclosure is a package zip.</summary>
        public static void testBPMRSSUpdate(string feed)
        {
            Uri feedUri;
            // A plain path is not an absolute URI, so it becomes a file URI that relative
            // enclosure URLs resolve against.
            if (!Uri.TryCreate(feed, UriKind.Absolute, out feedUri))
                feedUri = new Uri(Path.GetFullPath(feed));
            foreach (XElement enclosure in XDocument.Load(feedUri.AbsoluteUri).Descendants("item").Elements("enclosure").ToList())
            {
                string zip = Path.GetTempFileName();
                try
                {
                    using (WebClient client = new WebClient())
                        client.DownloadFile(new Uri(feedUri, (string)enclosure.Attribute("url")), zip);
                    testBPMZipUpdate(zip);
                }
                finally
                {
                    File.Delete(zip);
                }
            }
        }
    }
}

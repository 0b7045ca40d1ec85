// Stand-in for the Xceed Zip library, which no package registry serves: only the members that
// this program calls, handing the work to System.IO.Compression. It has no vendor licensing and
// judges no key; it only refuses to create an archive before a licence key has been set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Xceed.Zip
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>A zip file on disk, used as the target folder of a copy.</summary>
    public class ZipArchive : Xceed.FileSystem.AbstractFolder
    {
        public ZipArchive(Xceed.FileSystem.DiskFile zipFile) : base(zipFile.FullName, "") { }
    }
}

namespace Xceed.Zip.Admin
{
    internal static class Namespace { }
}

namespace Xceed.FileSystem
{
    /// <summary>A folder inside a zip file: the zip's path and the entry-name prefix.</summary>
    public class AbstractFolder
    {
        private readonly string zipPath;
        private readonly string prefix;

        internal AbstractFolder(string zipPath, string prefix)
        {
            this.zipPath = zipPath;
            this.prefix = prefix;
        }

        public AbstractFolder CreateFolder(string name)
        {
            string folder = prefix + name + "/";
            Write(archive => { if (archive.GetEntry(folder) == null) archive.CreateEntry(folder); });
            return new AbstractFolder(zipPath, folder);
        }

        // Adds files (full path, name relative to this folder); an existing entry is replaced
        // only when replace is set.
        internal void Add(IEnumerable<KeyValuePair<string, string>> files, bool replace)
        {
            Write(archive =>
            {
                foreach (var file in files)
                {
                    string name = prefix + file.Value.Replace('\\', '/');
                    ZipArchiveEntry old = archive.GetEntry(name);
                    if (old != null)
                    {
                        if (!replace)
                            throw new IOException("The archive already holds " + name);
                        old.Delete();
                    }
                    archive.CreateEntryFromFile(file.Key, name);
                }
            });
        }

        internal bool IsArchive(string path)
        {
            return string.Equals(Path.GetFullPath(path), Path.GetFullPath(zipPath), StringComparison.OrdinalIgnoreCase);
        }

        private void Write(Action<System.IO.Compression.ZipArchive> action)
        {
            if (string.IsNullOrEmpty(Xceed.Zip.Licenser.LicenseKey))
                throw new InvalidOperationException("Xceed.Zip.Licenser.LicenseKey must be set before an archive is created");
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Update))
                action(archive);
        }
    }

    public class DiskFile
    {
        public DiskFile(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; private set; }

        public void CopyTo(AbstractFolder destination, bool replaceExistingFiles)
        {
            destination.Add(new[] { new KeyValuePair<string, string>(FullName, Path.GetFileName(FullName)) }, replaceExistingFiles);
        }
    }

    public class DiskFolder
    {
        private readonly string path;

        public DiskFolder(string fullName)
        {
            path = Path.GetFullPath(fullName);
        }

        // Copies the folder's files, and with recursive its subfolders' too, leaving out the
        // target archive itself when it lies inside the folder.
        public void CopyFilesTo(AbstractFolder destination, bool recursive, bool replaceExistingFiles)
        {
            var files = new List<KeyValuePair<string, string>>();
            string root = path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (string file in Directory.GetFiles(root, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                if (!destination.IsArchive(file))
                    files.Add(new KeyValuePair<string, string>(file, file.Substring(root.Length)));
            }
            destination.Add(files, replaceExistingFiles);
        }
    }
}

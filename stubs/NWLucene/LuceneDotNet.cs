// Stand-in for the full-text index library NWLucene. An index here is a folder of entry files (*.idx), each holding
// "field=value" lines, one of them "path=<indexed file>"; DelIndexFile removes a file's entries from both folders.
using System;
using System.IO;
using System.Linq;

namespace NWLucene
{
    public class LuceneDotNet
    {
        private readonly string[] _indexDirs;

        public LuceneDotNet(string indexDir, string newIndexDir)
        {
            _indexDirs = new[] { indexDir, newIndexDir };
        }

        /// <summary>Removes the entries indexed for file (keyField names the entry's key field); returns how many were removed.</summary>
        public int DelIndexFile(FileInfo file, string keyField)
        {
            int removed = 0;
            string path = "path=" + file.FullName;
            foreach (string dir in _indexDirs)
            {
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) continue;
                foreach (string entry in Directory.GetFiles(dir, "*.idx"))
                {
                    string[] lines = File.ReadAllLines(entry);
                    if (lines.Contains(path) && lines.Any(l => l.StartsWith(keyField + "=", StringComparison.OrdinalIgnoreCase)))
                    {
                        File.Delete(entry);
                        removed++;
                    }
                }
            }
            return removed;
        }
    }
}

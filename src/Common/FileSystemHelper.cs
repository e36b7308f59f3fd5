using System.IO;

namespace Torrimex.Navsuite.Common
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Copies the files matching the patterns, with the folder tree below them, and
        /// overwrites every existing file.
        /// </summary>
        public static void CopyDirectory(string source, string destination, string[] patterns)
        {
            CopyDirectory(source, destination, patterns, OverwriteScenarios.Always);
        }

        /// <summary>
        /// Copies the files matching the patterns, with the folder tree below them; an existing
        /// file is overwritten as the scenario says.
        /// </summary>
        public static void CopyDirectory(string source, string destination, string[] patterns, OverwriteScenarios overwrite)
        {
            Directory.CreateDirectory(destination);
            foreach (string pattern in patterns)
            {
                foreach (string file in Directory.GetFiles(source, pattern))
                {
                    string target = Path.Combine(destination, Path.GetFileName(file));
                    if (File.Exists(target) &&
                        overwrite == OverwriteScenarios.IfNewer &&
                        File.GetLastWriteTimeUtc(file) <= File.GetLastWriteTimeUtc(target))
                    {
                        continue;
                    }
                    File.Copy(file, target, true);
                }
            }
            foreach (string directory in Directory.GetDirectories(source))
            {
                CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)), patterns, overwrite);
            }
        }
    }
}

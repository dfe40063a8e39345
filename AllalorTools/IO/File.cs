// AllalorTools.IO.File: the file calls of the save system and the ResourcesLoader, over the real
// file system.
using System.IO;

namespace AllalorTools.IO
{
    public static class File
    {
        /// <summary>
        /// Throws (FileNotFoundException, DirectoryNotFoundException) when the file is missing.
        /// </summary>
        public static Stream OpenRead(string a_Path)
        {
            return System.IO.File.OpenRead(a_Path);
        }

        /// <summary>
        /// Creates the file or truncates an existing one; the caller disposes the stream.
        /// </summary>
        public static Stream Create(string a_Path)
        {
            return System.IO.File.Create(a_Path);
        }

        public static bool Exists(string a_Path)
        {
            return System.IO.File.Exists(a_Path);
        }

        /// <summary>
        /// A missing file is not an error.
        /// </summary>
        public static void Delete(string a_Path)
        {
            System.IO.File.Delete(a_Path);
        }

        public static void Copy(string a_SourcePath, string a_DestinationPath, bool a_Overwrite)
        {
            System.IO.File.Copy(a_SourcePath, a_DestinationPath, a_Overwrite);
        }
    }
}

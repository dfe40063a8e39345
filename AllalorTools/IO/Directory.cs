// AllalorTools.IO.Directory: the folder calls of the save system, over the real file system.
namespace AllalorTools.IO
{
    public static class Directory
    {
        public static bool Exists(string a_Path)
        {
            return System.IO.Directory.Exists(a_Path);
        }

        /// <summary>
        /// Creates the missing parent folders too; an existing folder is not an error.
        /// </summary>
        public static void CreateDirectory(string a_Path)
        {
            System.IO.Directory.CreateDirectory(a_Path);
        }

        /// <summary>
        /// The full paths of the folders directly inside a_Path.
        /// </summary>
        public static string[] GetDirectories(string a_Path)
        {
            return System.IO.Directory.GetDirectories(a_Path);
        }

        public static void Delete(string a_Path, bool a_Recursive)
        {
            System.IO.Directory.Delete(a_Path, a_Recursive);
        }
    }
}

/*
 * Directory helpers. The async variants push the blocking file-system calls onto the thread pool
 * with Task.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Fluid.FileSystem
{
    public static class DirectoryInfoExtensions
    {
        public static FileInfo GetFile(this DirectoryInfo directory, string name)
        {
            // Only builds the path; the file is neither created nor checked for existence.
            return new FileInfo(Path.Combine(directory.FullName, name));
        }

        public static DirectoryInfo[] GetFolders(this DirectoryInfo directory)
        {
            return directory.GetDirectories();
        }

        public static Task<IEnumerable<DirectoryInfo>> GetFoldersAsync(this DirectoryInfo directory)
        {
            // The cast is needed because Task<DirectoryInfo[]> does not convert to
            // Task<IEnumerable<DirectoryInfo>>.
            return Task.Run(() => (IEnumerable<DirectoryInfo>)directory.GetDirectories());
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public static Task DeleteAsync(this DirectoryInfo directory)
        {
            // Passing true makes the delete recursive, so a non-empty folder is removed as well.
            return Task.Run(() => directory.Delete(true));
        }

        /// <summary>
        /// Copies the files and folders inside source into destination, replacing files of the same name.
        /// </summary>
        public static Task CopyContentsAsync(this DirectoryInfo source, DirectoryInfo destination)
        {
            return Task.Run(() => CopyContents(source, destination));
        }

        /// <summary>
        /// Walks the tree depth-first. Each call creates its own destination folder before copying
        /// into it.
        /// </summary>
        private static void CopyContents(DirectoryInfo source, DirectoryInfo destination)
        {
            // Does nothing if the folder already exists, so copying into an existing tree merges
            // into it.
            destination.Create();
            foreach (var file in source.GetFiles())
                file.CopyTo(Path.Combine(destination.FullName, file.Name), true);
            // The recursion mirrors every subfolder by name under destination, so the nested
            // folders get created by the calls below.
            foreach (var folder in source.GetDirectories())
                CopyContents(folder, new DirectoryInfo(Path.Combine(destination.FullName, folder.Name)));
        }
    }
}

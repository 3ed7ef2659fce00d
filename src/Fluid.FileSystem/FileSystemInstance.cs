using System.IO;

namespace Fluid.FileSystem
{
    /// <summary>
    /// The file system the libraries open their files through.
    /// </summary>
    public class FileSystemInstance
    {
        public static FileSystemInstance Current { get; } = new FileSystemInstance();

        public FileInfo GetFile(string path)
        {
            return new FileInfo(path);
        }

        /// <summary>
        /// A new empty file in the system's temp folder.
        /// </summary>
        public FileInfo GetTempFile()
        {
            return new FileInfo(Path.GetTempFileName());
        }
    }
}

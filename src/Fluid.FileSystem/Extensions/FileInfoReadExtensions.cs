/*
 * Reads a FileInfo's whole text asynchronously through File.ReadAllTextAsync on its full path.
 */
using System.IO;
using System.Threading.Tasks;

namespace Fluid.FileSystem.Extensions
{
    public static class FileInfoReadExtensions
    {
        public static Task<string> ReadAllTextAsync(this FileInfo file)
        {
            return File.ReadAllTextAsync(file.FullName);
        }
    }
}

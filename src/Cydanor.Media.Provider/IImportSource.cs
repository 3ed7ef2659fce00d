/*
 * Writes a media file's content into the given destination file.
 */
using System.IO;
using System.Threading.Tasks;

namespace Cydanor.Media.Provider
{
    public interface IImportSource
    {
        Task ImportAsync(FileInfo destinationFile);
    }
}

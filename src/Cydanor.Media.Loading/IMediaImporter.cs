/*
 * Declares getting a media item's file in a given format, and checking whether that format exists.
 */
using System.IO;
using System.Threading.Tasks;
using Cydanor.Media.Models;

namespace Cydanor.Media.Loading
{
    public interface IMediaImporter
    {
        Task<FileInfo> GetFileAsync(MediaData media, MediaFormat format);

        bool MediaFormatExists(MediaData media, MediaFormat format);
    }
}

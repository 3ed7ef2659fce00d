/*
 * Declares downloading the file at a URL and returning it as a local FileInfo.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cydanor.Media.Loading
{
    public interface IFileDownloader
    {
        Task<FileInfo> DownloadFileAsync(Uri url);
    }
}

/*
 * FileInfo helpers: thread-pool move and copy, opening for append, and streaming an HTTP download
 * into a file.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Fluid.FileSystem
{
    public static class FileInfoExtensions
    {
        public static Task MoveAsync(this FileInfo file, FileInfo destination, bool overwrite = true)
        {
            // When overwrite is true, which is the default, an existing destination is replaced.
            return Task.Run(() => file.MoveTo(destination.FullName, overwrite));
        }

        public static Task CopyAsync(this FileInfo file, FileInfo destination)
        {
            // Always overwrites an existing destination.
            return Task.Run(() => file.CopyTo(destination.FullName, true));
        }

        public static string NameWithoutExtension(this FileInfo file)
        {
            return Path.GetFileNameWithoutExtension(file.Name);
        }

        public static Stream OpenAppend(this FileInfo file)
        {
            // FileMode.Append creates the file if it is missing and positions writes at its end.
            return file.Open(FileMode.Append, FileAccess.Write);
        }

        /// <summary>
        /// Writes the response body to file; a status other than success throws HttpRequestException.
        /// </summary>
        public static async Task GetFileAsync(this HttpClient httpClient, System.Uri url, FileInfo file)
        {
            // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed
            // to disk instead of being buffered whole in memory.
            using (var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                // This check runs before the file is opened, so a failed status leaves any
                // existing file untouched.
                response.EnsureSuccessStatusCode();
                // FileMode.Create truncates an existing file before the body is written.
                using (var stream = file.Open(FileMode.Create, FileAccess.Write))
                    await response.Content.CopyToAsync(stream);
            }
            // Refreshes the cached metadata so that Exists and Length describe the file just
            // written.
            file.Refresh();
        }
    }
}

/*
 * Appends uploaded chunks to one temporary file per id inside a shared folder, so the file grows
 * with each AddChunkAsync call. Chunks for one id must be added one after another and in order.
 * GetFile returns the assembled file and Cancel deletes it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fluid.FileSystem;

namespace Cydanor.Media.Provider
{
    public class ChunkedTempFileManager : IChunkedTempFileManager
    {
        protected readonly DirectoryInfo _folder;

        public ChunkedTempFileManager(DirectoryInfo folder)
        {
            _folder = folder;
        }

        public async Task AddChunkAsync(Guid id, Stream chunkStream)
        {
            // This runs on every call, so chunks still land if the folder was removed in between;
            // creating a folder that already exists does nothing.
            _folder.Create();
            using (var fileStream = GetFile(id).OpenAppend())
            {
                await chunkStream.CopyToAsync(fileStream);
            }
        }

        public FileInfo GetFile(Guid id)
        {
            return _folder.GetFile(id.ToString());
        }

        public void Cancel(Guid id)
        {
            GetFile(id).Delete();
        }
    }
}

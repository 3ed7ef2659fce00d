/*
 * Contract for building a temporary file from chunks keyed by id, then fetching or discarding that
 * file.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Cydanor.Media.Provider
{
    public interface IChunkedTempFileManager
    {
        Task AddChunkAsync(Guid id, Stream chunkStream);
        FileInfo GetFile(Guid id);
        void Cancel(Guid id);
    }
}

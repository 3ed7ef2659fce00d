/*
 * Exercises the on-disk media store: MediaManager keeps each media under
 * media/<id>/<revision>/<format>.bin, and the tests import by copy or move, query revisions and
 * sizes, clone, rename formats, delete and clear. They then check MediaCleaner,
 * ChunkedTempFileManager and the per-client ClientMediaManagerProvider. Source files are written
 * into the same temp folder, beside the media folder, so imports read real files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Custom.Media.Common;
using Cydanor.Media.Models;
using Cydanor.Media.Provider;
using Xunit;

namespace Cydanor.Media.Tests
{
    public class ProviderTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own temp folder, which
        /// Dispose deletes recursively.
        /// </summary>
        private readonly DirectoryInfo _dir = Env.TempDir();
        private string MediaDir => Path.Combine(_dir.FullName, "media");

        public void Dispose() => _dir.Delete(true);

        private FileInfo Source(string name, string content)
        {
            var file = new FileInfo(Path.Combine(_dir.FullName, name));
            File.WriteAllText(file.FullName, content);
            return file;
        }

        [Fact]
        public async Task ImportByCopyThenByMoveKeepsTheLatestRevision()
        {
            var manager = new MediaManager(new DirectoryInfo(MediaDir));
            var id = Guid.NewGuid();
            var copied = Source("a.jpg", "12345");
            var file = await manager.ImportAsync(id, 1, 44, new CopyFileImportSource(copied));

            // A copy source leaves the original file in place.
            Assert.True(File.Exists(copied.FullName));
            Assert.Equal(Path.Combine(MediaDir, id.ToString(), "1", "44.bin"), file.FullName);
            Assert.True(manager.MediaFormatExists(id, 1, CustomMediaFormat.TopContentImageCompact));
            // A null revision means the latest one; the size is the 5 bytes of "12345".
            Assert.Equal(5, manager.GetMediaFormatSize(id, null, 44));

            var released = false;
            var moved = Source("b.jpg", "123");
            var movedPath = moved.FullName;
            // Importing revision 2 by move is expected to call the release callback, remove the
            // source and drop revision 1 with its formats, so format 44 then reports size 0 and
            // the total is the 3 bytes of the new file.
            manager.Import(id, 2, 0, new MoveFileImportSource(moved, () => released = true));

            Assert.True(released);
            Assert.False(File.Exists(movedPath));
            Assert.Equal(new List<int> { 2 }, manager.GetRevisions(id));
            Assert.False(manager.RevisionExists(id, 1));
            Assert.Equal(new List<int> { 0 }, manager.GetMediaFormatIds(id, 2));
            Assert.Equal(3, manager.GetMediaTotalSize(id, null));
            Assert.Equal(0, manager.GetMediaFormatSize(id, null, 44));
            Assert.Equal("123", File.ReadAllText(manager.GetFile(id, 0).FullName));

            // An unknown id gives false, null, -1 and 0 rather than throwing.
            var unknown = Guid.NewGuid();
            Assert.False(manager.MediaExists(unknown));
            Assert.Null(manager.GetFile(unknown, 0));
            Assert.Equal(-1, manager.GetLatestRevision(unknown));
            Assert.Equal(0, manager.GetMediaTotalSize(unknown, null));
        }

        [Fact]
        public async Task ImportFromTheRevisionFolderAndFromAThreadWithASynchronizationContext()
        {
            var manager = new MediaManager(new DirectoryInfo(MediaDir));
            var id = Guid.NewGuid();
            var first = await manager.ImportAsync(id, 1, 44, new CopyFileImportSource(Source("a.jpg", "12345")));
            // Another format of the same revision, copied from the file beside it.
            await manager.ImportAsync(id, 1, 45, new CopyFileImportSource(first));
            Assert.Equal(5, manager.GetMediaFormatSize(id, 1, 45));

            // A UI thread blocked in Import runs nothing posted to its context.
            var import = new Thread(() =>
            {
                // Post throws every callback away, so if Import waited on work resumed through the
                // captured context this thread would never finish.
                SynchronizationContext.SetSynchronizationContext(new BlockedContext());
                manager.Import(id, 2, 44, new CopyFileImportSource(Source("b.jpg", "123")));
            }) { IsBackground = true };
            import.Start();
            // Join returns false when the 10 seconds run out, which fails the test instead of
            // hanging it.
            Assert.True(import.Join(TimeSpan.FromSeconds(10)));
            Assert.Equal(3, manager.GetMediaFormatSize(id, 2, 44));
        }

        private class BlockedContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { }
        }

        [Fact]
        public async Task CloneRenameDeleteAndClear()
        {
            var manager = new MediaManager(new DirectoryInfo(MediaDir));
            var a = Guid.NewGuid();
            var b = Guid.NewGuid();
            await manager.ImportAsync(a, 1, 44, new CopyFileImportSource(Source("x", "xx")));
            await manager.ImportAsync(a, 1, 45, new CopyFileImportSource(Source("y", "yyy")));
            // A folder whose name is not a Guid is expected to be skipped when listing media ids,
            // yet removed by ClearAsync.
            Directory.CreateDirectory(Path.Combine(MediaDir, "not-a-media"));

            // Cloning copies every format of a's revision 1 into b's revision 3 and keeps the
            // source.
            await manager.CloneMediaAsync(a, 1, b, 3);
            Assert.Equal(new[] { 44, 45 }, manager.GetMediaFormatIds(b, 3).OrderBy(i => i));
            Assert.True(manager.RevisionExists(a, 1));
            await Assert.ThrowsAsync<MediaNotFoundException>(() => manager.CloneMediaAsync(Guid.NewGuid(), 1, b, 4));
            Assert.Equal(new[] { a, b }.OrderBy(g => g), (await manager.GetAllMediaIdsAsync()).OrderBy(g => g));

            // Renaming works across all medias: the 44 files of a and b both become 46, so the
            // count is 2.
            Assert.Equal(2, await manager.RenameFormatAsync("44", "46"));
            Assert.True(manager.MediaFormatExists(b, null, 46));
            Assert.False(manager.MediaFormatExists(b, null, 44));
            // An existing target is never overwritten.
            await manager.ImportAsync(a, 1, 44, new CopyFileImportSource(Source("z", "z")));
            // a already has a 46 file, so nothing is renamed and a's 46 keeps its 2 bytes rather
            // than taking the new 1-byte file.
            Assert.Equal(0, await manager.RenameFormatAsync("44", "46"));
            Assert.Equal(2, manager.GetMediaFormatSize(a, 1, 46));

            Assert.True(await manager.DeleteMediaAsync(b));
            Assert.False(manager.MediaExists(b));
            Assert.False(await manager.DeleteMediaAsync(b));

            await manager.ClearAsync();
            Assert.Empty(Directory.GetDirectories(MediaDir));
        }

        [Fact]
        public async Task CleanerDeletesDanglingMediasAndObsoleteRevisions()
        {
            var manager = new MediaManager(new DirectoryInfo(MediaDir));
            var kept = Guid.NewGuid();
            var dangling = Guid.NewGuid();
            // Both ids get revisions 1 and 2 and a non-numeric folder; only kept is expected,
            // along with one id that has no folder at all.
            foreach (var id in new[] { kept, dangling })
                foreach (var revision in new[] { "1", "2", "junk" })
                    Directory.CreateDirectory(Path.Combine(MediaDir, id.ToString(), revision));
            var cleaner = new MediaCleaner(manager);
            var expected = new List<Guid> { kept, Guid.NewGuid() };

            var info = await cleaner.GetCleanUpInfoAsync(expected);
            Assert.Equal((2, 1, 1, 1, 3), (info.ExpectedMedias, info.ValidMedias, info.MissingMedias, info.DanglingMedias, info.ObsoleteRevisions));

            // After clean-up only kept remains, and GetRevisions lists just its revision 2.
            await cleaner.CleanUpAsync(expected);
            Assert.Equal(new[] { kept }, await manager.GetAllMediaIdsAsync());
            Assert.Equal(new List<int> { 2 }, manager.GetRevisions(kept));
        }

        [Fact]
        public async Task ChunksAppendToOneFileUntilCancelled()
        {
            var chunks = new ChunkedTempFileManager(new DirectoryInfo(Path.Combine(_dir.FullName, "chunks")));
            var id = Guid.NewGuid();
            await chunks.AddChunkAsync(id, new MemoryStream(Encoding.ASCII.GetBytes("ab")));
            await chunks.AddChunkAsync(id, new MemoryStream(Encoding.ASCII.GetBytes("cd")));
            // Chunks are appended in call order to one file per id.
            Assert.Equal("abcd", File.ReadAllText(chunks.GetFile(id).FullName));

            chunks.Cancel(id);
            // GetFile still returns a FileInfo after Cancel; only its Exists is false.
            Assert.False(chunks.GetFile(id).Exists);
        }

        [Fact]
        public async Task EachClientHasItsOwnMediaFolder()
        {
            var provider = new ClientMediaManagerProvider(new DirectoryInfo(MediaDir));
            var client = Guid.NewGuid();
            Assert.Same(provider.GetMediaManager(client), provider.GetMediaManager(client));
            // Two threads asking at once for each new client get the one manager of that client.
            var clients = Enumerable.Range(0, 200).Select(_ => Guid.NewGuid()).ToList();
            var arrived = 0;
            List<IMediaManager> Ask()
            {
                try
                {
                    return clients.Select((c, k) =>
                    {
                        Interlocked.Increment(ref arrived);
                        // For client k each thread waits until the two together have arrived
                        // 2*(k+1) times, so k=0 waits for 2 and k=1 for 4, and both threads ask
                        // for the same new client at nearly the same moment.
                        while (Volatile.Read(ref arrived) < 2 * (k + 1)) { }
                        return provider.GetMediaManager(c);
                    }).ToList();
                }
                finally
                {
                    // A thread that ends, or throws, lets the other go on.
                    Interlocked.Add(ref arrived, 1000);
                }
            }
            var managers = await Task.WhenAll(Task.Run(Ask), Task.Run(Ask));
            // xUnit compares the lists item by item, so each client must map to one manager in
            // both threads.
            Assert.All(managers, m => Assert.Equal(managers[0], m));
            // Asking for a manager is expected to create that client's folder under the media
            // root.
            Assert.True(Directory.Exists(Path.Combine(MediaDir, client.ToString())));

            await provider.DeleteAllMediasAsync();
            // DeleteAllMediasAsync removes the media root itself, not only its contents.
            Assert.False(Directory.Exists(MediaDir));
        }
    }
}

/*
 * Stores medias on disk as <root>/<media id>/<revision>/<format id>.bin and answers each query by
 * reading that folder tree, with nothing cached in memory. GetRevisions and GetLatestRevision
 * underpin most lookups: a null revision argument resolves to the latest, and -1 stands for no
 * revision. ImportAsync writes a format file through an IImportSource and then deletes every
 * revision below the highest. Deletions log failures and report them as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.FileSystem;
using Fluid.Logging;
using Cydanor.Media.Models;

namespace Cydanor.Media.Provider
{
    public class MediaManager : IMediaManager
    {
        private static readonly ILogger SLog = LoggerManager.GetLogger<MediaManager>();
        private readonly DirectoryInfo _folder;
        /// <summary>
        /// The pattern lists the format files in a revision folder, and BinExtension builds their
        /// names.
        /// </summary>
        private const string BinExtensionPattern = "*.bin";
        private const string BinExtension = "bin";

        public MediaManager(DirectoryInfo folder)
        {
            _folder = folder;
            // The root folder is created only here, not before each later call.
            if (!_folder.Exists)
                _folder.Create();
        }

        public async Task<IEnumerable<Guid>> GetAllMediaIdsAsync()
        {
            var directories = await _folder.GetFoldersAsync();
            // Folder names that don't parse as a Guid are handed to LogMalformedMediaDirectoryName
            // instead of becoming ids.
            return directories.TrySelect(d => new Guid(d.Name), LogMalformedMediaDirectoryName);
        }

        public bool MediaExists(Guid id)
        {
            return GetMediaFolder(id).Exists;
        }

        public bool RevisionExists(Guid id, int revision)
        {
            return GetRevisionFolder(id, revision).Exists;
        }

        public bool MediaFormatExists(Guid id, int? revision, MediaFormat mediaFormat)
        {
            return GetFile(id, revision, mediaFormat.Id).Exists;
        }

        public bool MediaFormatExists(Guid id, int? revision, int mediaFormatId)
        {
            return GetFile(id, revision, mediaFormatId).Exists;
        }

        public List<int> GetRevisions(Guid id)
        {
            if (!MediaExists(id))
                return new List<int>();

            var folders = GetMediaFolder(id).GetFolders();
            // Revision folder names that aren't numbers are handed to
            // LogMalformedRevisionDirectoryName.
            var revisions = folders.TrySelect(d => int.Parse(d.Name), LogMalformedRevisionDirectoryName).ToList();
            // The list is sorted ascending, and MediaCleaner and DeleteObsoleteRevisionsAsync both
            // treat its last element as the highest revision.
            revisions.Sort();
            return revisions;
        }

        public int GetLatestRevision(Guid id)
        {
            var revisions = GetRevisions(id);
            // -1 means the media has no revision; GetMediaTotalSize, GetFile and the private path
            // builder all get this value.
            if (!revisions.Any())
                return -1;
            return revisions.Max();
        }

        public List<int> GetMediaFormatIds(Guid id, int revision)
        {
            var revisionFolder = GetRevisionFolder(id, revision);
            var files = revisionFolder.GetFiles(BinExtensionPattern);
            // Format ids come from the .bin file names, so 12.bin gives 12.
            return files.TrySelect(f => int.Parse(f.NameWithoutExtension())).ToList();
        }

        public long GetMediaFormatSize(Guid id, int? revision, int mediaFormatId)
        {
            var file = GetFile(id, revision, mediaFormatId);
            // The file is checked first because FileInfo.Length throws for a file that doesn't
            // exist, so a missing format counts as size 0.
            if (!file.Exists)
                return 0;
            return file.Length;
        }

        public long GetMediaTotalSize(Guid id, int? revision)
        {
            // A null revision means the latest one; when the media has none, -1 gives a total of 0
            // without listing any files.
            var targetRevision = revision ?? GetLatestRevision(id);
            if (targetRevision == -1)
                return 0;
            var files = GetRevisionFolder(id, targetRevision).GetFiles(BinExtensionPattern);
            // Only .bin files count, so two format files of 100 and 250 bytes give 350.
            return files.Select(f => f.Length).Sum();
        }
        
        public FileInfo GetFile(Guid id, int mediaFormatId)
        {
            var latestRevision = GetLatestRevision(id);
            // The method returns null rather than a path when the media has no revision, so
            // callers must check for null.
            if (latestRevision == -1)
                return null;
            return GetFile(id, latestRevision, mediaFormatId);
        }

        public FileInfo Import(Guid id, int revision, int mediaFormatId, IImportSource importSource)
        {
            // Blocks on the async import; Task.Run starts it off the caller's synchronization
            // context, so none of its awaits waits for the blocked caller's thread.
            return Task.Run(() => ImportSafeAsync(id, revision, mediaFormatId, importSource)).Result;
        }

        private async Task<FileInfo> ImportSafeAsync(Guid id, int revision, int mediaFormatId, IImportSource importSource)
        {
            // ConfigureAwait(false) lets the continuation finish on a pool thread while Import
            // blocks on Result.
            return await ImportAsync(id, revision, mediaFormatId, importSource).ConfigureAwait(false);
        }

        public async Task<FileInfo> ImportAsync(Guid id, int revision, int mediaFormatId, IImportSource importSource)
        {
            var destinationFile = GetFile(id, revision, mediaFormatId);
            var destinationDirectory = new DirectoryInfo(destinationFile.DirectoryName);
            var mediaDirectory = new DirectoryInfo(destinationDirectory.Parent.FullName);
            // Both folders exist before the source writes, since the destination file is placed
            // inside them.
            mediaDirectory.Create();
            destinationDirectory.Create();
            await importSource.ImportAsync(destinationFile);
            // Every revision below the highest is deleted next. Importing revision 5 when 1 and 2
            // exist leaves only 5, and importing 3 when 5 exists leaves 5 and removes 3.
            await DeleteObsoleteRevisionsAsync(id);
            return destinationFile;
        }

        public async Task<bool> DeleteMediaAsync(Guid id)
        {
            var directory = GetMediaFolder(id);
            try
            {
                await directory.DeleteAsync();
                return true;
            }
            catch (Exception e)
            {
                SLog.Error($"Failed to delete directory {directory.Name}", e);
                return false;
            }
        }

        public async Task<bool> DeleteRevisionAsync(Guid id, int revision)
        {
            var directory = GetRevisionFolder(id, revision);
            try
            {
                await directory.DeleteAsync();
                return true;
            }
            catch (Exception e)
            {
                SLog.Error($"Failed to delete directory {directory.Name}", e);
                return false;
            }
        }

        private async Task DeleteObsoleteRevisionsAsync(Guid id)
        {
            var revisions = GetRevisions(id);
            if (revisions.Count <= 1)
                return;

            // The loop stops before the last index, which holds the highest revision because
            // GetRevisions sorts ascending.
            for (var i = 0; i < revisions.Count - 1; i++)
            {
                var revision = revisions[i];
                try
                {
                    await DeleteRevisionAsync(id, revision);
                }
                catch (Exception e)
                {
                    SLog.Debug($"Failed to delete media {id} revision {revision}", e);
                }
            }
        }

        /// <summary>
        /// Removes the media folders under the root, while the root folder itself stays.
        /// </summary>
        public async Task ClearAsync()
        {
            var directories = await _folder.GetFoldersAsync();
            // Each deletion is waited for, so a failure reaches LogFailedToDeleteDirectory.
            directories.TryForEach(d => d.DeleteAsync().Wait(), LogFailedToDeleteDirectory);
        }

        private void LogMalformedMediaDirectoryName(DirectoryInfo directory, Exception exception)
        {
            SLog.Warn($"Malformed media directory name: {directory.Name}", exception);
        }

        private void LogMalformedRevisionDirectoryName(DirectoryInfo directory, Exception exception)
        {
            SLog.Warn($"Malformed revision directory name: {directory.Name}", exception);
        }

        private void LogFailedToDeleteDirectory(DirectoryInfo directory, Exception exception)
        {
            SLog.Warn($"Failed to delete directory: {directory.Name}", exception);
        }

        private string GetFileName(string name)
        {
            // For example, the name "12" gives "12.bin".
            return $"{name}.{BinExtension}";
        }

        private FileInfo GetFile(Guid id, int? revision, int mediaFormatId)
        {
            return GetFile(id, revision, mediaFormatId.ToInvariantString());
        }

        private FileInfo GetFile(Guid id, int? revision, string name)
        {
            // A null revision resolves to the latest one. A media with no revisions gives -1, so
            // the path points into a "-1" folder that doesn't exist and Exists reads false.
            if (!revision.HasValue)
                revision = GetLatestRevision(id);
            var fileName = GetFileName(name);
            var filePath = Path.Combine(_folder.FullName, id.ToString(), revision.ToString(), fileName);
            return FileSystemInstance.Current.GetFile(filePath);
        }

        private DirectoryInfo GetMediaFolder(Guid id)
        {
            return new DirectoryInfo(Path.Combine(_folder.FullName, id.ToString()));
        }

        private DirectoryInfo GetRevisionFolder(Guid id, int revision)
        {
            return new DirectoryInfo(Path.Combine(GetMediaFolder(id).FullName, revision.ToInvariantString()));
        }

        public async Task CloneMediaAsync(Guid id, int revision, Guid newId, int newRevision)
        {
            var sourceFolder = GetRevisionFolder(id, revision);
            // Only the source revision folder is checked, and the thrown message names both the id
            // and the revision.
            if (!sourceFolder.Exists)
                throw new MediaNotFoundException(id, revision, "Failed to clone media");
            // Unlike ImportAsync, this leaves the new id's older revisions in place.
            var destinationFolder = GetRevisionFolder(newId, newRevision);
            await sourceFolder.CopyContentsAsync(destinationFolder);
        }

        /// <summary>
        /// Renames the format file &lt;previousName&gt;.bin to &lt;newName&gt;.bin in the latest
        /// revision of every media and returns how many files were renamed. Example: with three
        /// medias, where two hold only the old file and one already holds the new file, there are
        /// two moves, one warning and a result of 2. A media that has neither file is passed over
        /// without a log entry.
        /// </summary>
        public async Task<int> RenameFormatAsync(string previousName, string newName)
        {
            var operationCount = 0;
            var ids = await GetAllMediaIdsAsync();
            foreach (var id in ids)
            {
                var previousFile = GetFile(id, null, previousName);
                var newFile = GetFile(id, null, newName);
                if (previousFile.Exists && !newFile.Exists)
                {
                    await previousFile.MoveAsync(newFile, false);
                    operationCount++;
                }
                else if (newFile.Exists)
                {
                    SLog.WarnFormat("Skipped format rename from '{0}' to '{1}' for media '{2}' because target file already exists",
                        previousName, newName, id);
                }
            }
            return operationCount;
        }
    }
}

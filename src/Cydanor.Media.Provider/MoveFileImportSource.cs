/*
 * Imports a media by moving an existing file into the destination path instead of copying it, then
 * runs an optional release action given by the caller. MediaManager.ImportAsync calls it and then
 * deletes older revisions.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fluid.FileSystem;

namespace Cydanor.Media.Provider
{
    public class MoveFileImportSource : IImportSource
    {
        private readonly FileInfo _sourceFile;
        private readonly Action _releaseAction;

        public MoveFileImportSource(FileInfo sourceFile, Action releaseAction = null)
        {
            _sourceFile = sourceFile;
            _releaseAction = releaseAction;
        }

        public async Task ImportAsync(FileInfo destinationFile)
        {
            // A source that already is the destination file is not moved; the release action
            // still runs.
            if (destinationFile.FullName.Equals(_sourceFile.FullName))
            {
                _releaseAction?.Invoke();
                return;
            }

            try
            {
                await _sourceFile.MoveAsync(destinationFile, true);
            }
            finally
            {
                // This runs even when the move throws, so the release action runs once on success
                // and once on failure.
                _releaseAction?.Invoke();
            }
        }
    }
}

using System;
using System.IO;
using System.Threading.Tasks;
using Fluid.FileSystem;

namespace Cydanor.Media.Provider
{
    /// <summary>
    /// Imports by copying, leaving the source file in place.
    /// </summary>
    public class CopyFileImportSource : IImportSource
    {
        private readonly FileInfo _sourceFile;
        private readonly Action _releaseAction;

        public CopyFileImportSource(FileInfo sourceFile, Action releaseAction = null)
        {
            _sourceFile = sourceFile;
            _releaseAction = releaseAction;
        }

        public async Task ImportAsync(FileInfo destinationFile)
        {
            // A source already in the destination revision folder is not copied again; the release
            // action still runs.
            if (destinationFile.DirectoryName.Equals(_sourceFile.DirectoryName))
            {
                _releaseAction?.Invoke();
                return;
            }

            await _sourceFile.CopyAsync(destinationFile);
            // The release action runs only after a successful copy; if the copy throws it is
            // skipped.
            _releaseAction?.Invoke();
        }
    }
}

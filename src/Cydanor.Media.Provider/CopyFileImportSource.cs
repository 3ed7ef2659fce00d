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
            // A source that already is the destination file is not copied again; the release
            // action still runs.
            if (destinationFile.FullName.Equals(_sourceFile.FullName))
            {
                _releaseAction?.Invoke();
                return;
            }

            try
            {
                await _sourceFile.CopyAsync(destinationFile);
            }
            finally
            {
                // The release action runs whether the copy succeeds or throws.
                _releaseAction?.Invoke();
            }
        }
    }
}

/*
 * Hands out one MediaManager per client and keeps it for reuse. Each manager is rooted in a
 * subfolder of the shared medias folder that is named after the client id. DeleteAllMediasAsync
 * removes the whole shared folder in one step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Fluid.FileSystem;

namespace Cydanor.Media.Provider
{
    /// <summary>
    /// Caches managers in a dictionary; GetMediaManager locks it, so concurrent calls for one
    /// client share one manager.
    /// </summary>
    public class ClientMediaManagerProvider : IClientMediaManagerProvider
    {
        private readonly DirectoryInfo _mediasFolder;
        private readonly Dictionary<Guid, IMediaManager> _mediaManagers = new Dictionary<Guid, IMediaManager>();

        public ClientMediaManagerProvider(DirectoryInfo mediasFolder)
        {
            _mediasFolder = mediasFolder;
        }

        private DirectoryInfo GetMediasFolderForClient(Guid clientId)
        {
            // Guid.ToString() gives the lowercase hyphenated form, so a client's folder is <medias
            // folder>/<client guid>.
            return new DirectoryInfo(Path.Combine(_mediasFolder.FullName, clientId.ToString()));
        }

        public IMediaManager GetMediaManager(Guid clientId)
        {
            lock (_mediaManagers)
            {
                _mediaManagers.TryGetValue(clientId, out var mediaManager);
                if (mediaManager == null)
                {
                    mediaManager = new MediaManager(GetMediasFolderForClient(clientId));
                    _mediaManagers.Add(clientId, mediaManager);
                }
                return mediaManager;
            }
        }

        public async Task DeleteAllMediasAsync()
        {
            // The cached managers stay in the dictionary and keep their folder paths.
            await _mediasFolder.DeleteAsync();
        }
    }
}

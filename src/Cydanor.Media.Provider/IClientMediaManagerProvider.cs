/*
 * Gives a media manager for each client id and deletes every client's medias.
 */
using System;
using System.Threading.Tasks;

namespace Cydanor.Media.Provider
{
    public interface IClientMediaManagerProvider
    {
        IMediaManager GetMediaManager(Guid clientId);
        Task DeleteAllMediasAsync();
    }
}

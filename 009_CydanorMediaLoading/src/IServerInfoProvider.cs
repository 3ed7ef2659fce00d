using System;

namespace Cydanor.Media.Loading
{
    /// <summary>
    /// Tracks server reachability and supplies sign-in, client and file addresses.
    /// </summary>
    public interface IServerInfoProvider
    {
        bool IsOnline { get; set; }
        Uri LoginUrl { get; }
        Uri ClientUrl(Guid clientId);
        Uri ClientsUrl();
        Uri FileUrl(Guid id, int mediaFormatId);
    }
}

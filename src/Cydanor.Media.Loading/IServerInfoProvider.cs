using System;
using System.Net.Http;

namespace Cydanor.Media.Loading
{
    /// <summary>
    /// Tracks server reachability and supplies the sign-in address and form, and client and file addresses.
    /// </summary>
    public interface IServerInfoProvider
    {
        bool IsOnline { get; set; }
        Uri LoginUrl { get; }
        HttpContent LoginContent { get; }
        Uri ClientUrl(Guid clientId);
        Uri ClientsUrl();
        Uri FileUrl(Guid id, int mediaFormatId);
    }
}

/*
 * Holds the API base URL, API version and account that ServerInfoProvider builds requests from.
 */
using System;

namespace Cydanor.Media.Loading
{
    public class ServerInfo
    {
        public Uri ApiUrl { get; set; }
        public int ApiVersion { get; set; }
        public string ApiUsername { get; set; }
        public string ApiPassword { get; set; }
    }
}

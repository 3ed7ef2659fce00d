/*
 * Builds the server's request URLs and login form from ServerInfo. Each URL starts at ApiUrl and
 * adds the path component Api, then v followed by the version, then the endpoint path. Only the
 * client and client-list URLs also get a platform argument, and only when a Platform was given.
 * IsOnline is a settable flag that callers read to decide whether to contact the server.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Fluid.Common;
using Cydanor.Media.Models;
using UriBuilder = Fluid.Common.UriBuilder;

namespace Cydanor.Media.Loading
{
    public class ServerInfoProvider : IServerInfoProvider
    {
        private readonly ServerInfo _serverInfo;
        private readonly Platform _platform;

        public bool IsOnline { get; set; }

        public ServerInfoProvider(bool isOnline, ServerInfo serverInfo, Platform platform)
        {
            IsOnline = isOnline;
            _serverInfo = serverInfo;
            _platform = platform;
        }

        /// <summary>
        /// Built anew on each read; for ApiVersion 2 the path components added are Api, v2 and
        /// Login.
        /// </summary>
        public Uri LoginUrl
        {
            get
            {
                var urlBuilder = new UriBuilder(_serverInfo.ApiUrl);
                AddApiComponents(urlBuilder);
                urlBuilder.AddPathComponent("Login");
                
                return urlBuilder.Build();
            }
        }

        /// <summary>
        /// The account, posted as a form to LoginUrl so that it stays out of the URL.
        /// </summary>
        public HttpContent LoginContent
        {
            get
            {
                // A new content object is made on each read, so each login request gets its own
                // body.
                return new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "username", _serverInfo.ApiUsername },
                    { "password", _serverInfo.ApiPassword }
                });
            }
        }

        public Uri ClientUrl(Guid clientId)
        {
            var urlBuilder = new UriBuilder(_serverInfo.ApiUrl);
            AddApiComponents(urlBuilder);
            urlBuilder.AddPathComponent("Client");
            urlBuilder.AddPathComponent(clientId.ToString());
            AddAppInfoArguments(urlBuilder);

            return urlBuilder.Build();
        }

        public Uri ClientsUrl()
        {
            var urlBuilder = new UriBuilder(_serverInfo.ApiUrl);
            AddApiComponents(urlBuilder);
            urlBuilder.AddPathComponent("Clients");
            AddAppInfoArguments(urlBuilder);
            return urlBuilder.Build();
        }

        /// <summary>
        /// Takes no platform argument; the file is addressed by its id and the media format id as
        /// two further path components.
        /// </summary>
        public Uri FileUrl(Guid id, int mediaFormatId)
        {
            var urlBuilder = new UriBuilder(_serverInfo.ApiUrl);
            AddApiComponents(urlBuilder);
            urlBuilder.AddPathComponent("File");
            urlBuilder.AddPathComponent(id.ToString());
            urlBuilder.AddPathComponent(mediaFormatId.ToString());

            return urlBuilder.Build();
        }

        private void AddApiComponents(UriBuilder builder)
        {
            builder.AddPathComponent("Api");
            builder.AddPathComponent("v{0}".Formatted(_serverInfo.ApiVersion));
        }

        private void AddAppInfoArguments(UriBuilder builder)
        {
            if (_platform != null)
            {
                builder.AddArgument("platform", _platform.Name);
            }
        }
    }
}

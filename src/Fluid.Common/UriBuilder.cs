using System;
using System.Collections.Generic;
using System.Linq;

namespace Fluid.Common
{
    /// <summary>
    /// Appends escaped path components and query arguments to a base URL.
    /// </summary>
    public class UriBuilder
    {
        private readonly Uri _baseUri;
        private readonly List<string> _pathComponents = new List<string>();
        private readonly List<string> _arguments = new List<string>();

        public UriBuilder(Uri baseUri)
        {
            _baseUri = baseUri;
        }

        public void AddPathComponent(string component) => _pathComponents.Add(Uri.EscapeDataString(component));

        public void AddArgument(string name, string value) => _arguments.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? ""));

        public Uri Build()
        {
            var path = _baseUri.GetLeftPart(UriPartial.Path).TrimEnd('/');
            var url = string.Concat(new[] { path }.Concat(_pathComponents.Select(c => "/" + c)));
            if (_arguments.Count > 0)
                url += "?" + string.Join("&", _arguments);
            return new Uri(url);
        }
    }

    public static class UriExtension
    {
        /// <summary>
        /// Scheme, host and port only, so that paths with credentials stay out of logs.
        /// </summary>
        public static string BaseUrl(this Uri uri) => uri.GetLeftPart(UriPartial.Authority);
    }
}

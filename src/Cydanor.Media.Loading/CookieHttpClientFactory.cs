/*
 * Creates HttpClient instances that keep cookies between requests, either sharing one lazily
 * created handler or each using a cookie container of its own.
 */
using System.Net;
using System.Net.Http;

namespace Cydanor.Media.Loading
{
	public class CookieHttpClientFactory : IHttpClientFactory
	{
		private HttpClientHandler _handler;

		private HttpClientHandler Handler
		{
			get { return _handler ?? (_handler = CreateHttpClientHandler()); }
		}

		private static HttpClientHandler CreateHttpClientHandler()
		{
			return new HttpClientHandler
			{
				CookieContainer = new CookieContainer(),
				UseCookies = true
			};
		}

		/// <summary>
		/// Passing false means that disposing a client leaves the shared handler and its cookies
		/// usable by other clients.
		/// </summary>
		public HttpClient CreateClient()
		{
			// We're using the same handler for each client
			return new HttpClient(Handler, false);
		}

		public static HttpClient CreateClientWithOwnCookieContainer()
		{
			return new HttpClient(CreateHttpClientHandler());
		}
	}
}

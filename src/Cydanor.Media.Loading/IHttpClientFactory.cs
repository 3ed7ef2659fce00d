/*
 * Declares a factory that hands out HttpClient instances to its callers.
 */
using System.Net.Http;

namespace Cydanor.Media.Loading
{
    public interface IHttpClientFactory
    {
        HttpClient CreateClient();
    }
}

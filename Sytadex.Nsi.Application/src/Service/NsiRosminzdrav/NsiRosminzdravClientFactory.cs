using Sytadex.Nsi.Application.Extensions;
using System.Net.Http;

namespace Sytadex.Nsi.Application.Service.NsiRosminzdrav
{
    /// <summary>
    /// A factory class for creating instances of the NsiRosminzdrav HttpClient.
    /// </summary>
    public class NsiRosminzdravClientFactory
    {
        private readonly IHttpClientFactory _httpClientFactory;
        public string Token { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NsiRosminzdravClientFactory"/> class.
        /// </summary>
        /// <param name="httpClientFactory">The HTTP client factory.</param>
        /// <param name="options">The application initialization options.</param>
        public NsiRosminzdravClientFactory(IHttpClientFactory httpClientFactory, NsiApplicationInitOptions options)
        {
            _httpClientFactory = httpClientFactory;
            // Token is null when options or its NsiRosminzdrav section is null. The setter lets it
            // be replaced after construction.
            Token = options?.NsiRosminzdrav?.Token;
        }

        /// <summary>
        /// Creates a new instance of the NsiRosminzdrav HttpClient.
        /// </summary>
        /// <returns>A new instance of the NsiRosminzdrav HttpClient.</returns>
        public HttpClient CreateClient()
        {
            // Base address and handlers come from the "NsiRosminzdrav" named client registration.
            // The factory pools handlers, so a new client per call is cheap.
            return _httpClientFactory.CreateClient("NsiRosminzdrav");
        }
    }
}

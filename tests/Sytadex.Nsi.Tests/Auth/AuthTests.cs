/*
 * Integration tests that start the program with NsiProgramFactory and call it through its
 * in-memory client. In the first test the Keycloak settings point at a realm on the external
 * hosts. A token from that realm opens a protected endpoint, while no token, or a token signed
 * again with a new key, is refused, and a few open paths answer anyway. Without those settings,
 * every parameterless protected GET found in the endpoint metadata still reaches its action. The
 * last test walks the Basic login in front of the service swagger document.
 */
using System.Buffers.Text;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Sytadex.Nsi.Tests.Infrastructure;
using Sytadex.Nsi.Tests.Registries;

namespace Sytadex.Nsi.Tests.Auth;

/// <summary>
/// Sign-in through the Keycloak realm of the stand-in ExternalHosts, and the Basic login of the service swagger document.
/// </summary>
public class AuthTests(ExternalHostsProcess hosts) : IClassFixture<ExternalHostsProcess>
{
    [Fact]
    public async Task With_a_realm_the_protected_controllers_need_its_token_and_the_open_paths_stay_open()
    {
        await using var factory = new NsiProgramFactory();
        // These settings point the program's token checks at realm nsi on the external hosts, with
        // nsi-api as the client.
        foreach (var (key, value) in new Dictionary<string, string>
                 {
                     ["realm"] = "nsi", ["auth-server-url"] = $"{hosts.Address}/keycloak", ["resource"] = "nsi-api", ["ssl-required"] = "none",
                 })
            factory.Settings[$"SytadexNsi:Keycloak:{key}"] = value;
        var client = factory.CreateClient();
        using var keycloak = new HttpClient();
        // The client_credentials grant gives a token for client nsi-api alone, with no user
        // sign-in.
        var answer = await keycloak.PostAsync($"{hosts.Address}/keycloak/realms/nsi/protocol/openid-connect/token",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "client_credentials", ["client_id"] = "nsi-api" }));
        var token = (await answer.Content.ReadFromJsonAsync<JsonObject>())!["access_token"]!.GetValue<string>();
        // The header and payload, the part before the last dot, are kept and signed again with a
        // new RSA key in RS256 form. The result carries valid claims but a signature that the
        // realm's key does not verify.
        var signed = token[..token.LastIndexOf('.')];
        using var otherKey = RSA.Create(2048);
        var forged = $"{signed}.{Base64Url.EncodeToString(otherKey.SignData(Encoding.ASCII.GetBytes(signed), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))}";

        Task<HttpResponseMessage> ViewAsync(string? bearer)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/queueTask/view?pageNumber=1&pageSize=10");
            if (bearer is not null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
            return client.SendAsync(request);
        }

        Assert.Equal(HttpStatusCode.Unauthorized, (await ViewAsync(null)).StatusCode);
        // A 401 here shows that the program checks the signature and not only the claims.
        Assert.Equal(HttpStatusCode.Unauthorized, (await ViewAsync(forged)).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await ViewAsync(token)).StatusCode);
        // These paths answer 200 with the realm set and no token sent.
        foreach (var open in new[] { "/unit/view?pageNumber=1&pageSize=10", "/health", "/swagger/public/swagger.json" })
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(open)).StatusCode);
    }

    [Fact]
    public async Task Without_a_realm_every_controller_answers_without_a_token()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        // Only GET routes without route parameters are kept, so each can be called by its bare
        // path; the route text is given a single leading slash.
        var protectedGets = factory.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
            .Where(x => x.Metadata.GetMetadata<ControllerActionDescriptor>() is not null && x.Metadata.GetMetadata<IAuthorizeData>() is not null)
            .Where(x => x.Metadata.GetMetadata<HttpMethodMetadata>()?.HttpMethods.Contains("GET") == true && x.RoutePattern.Parameters.Count == 0)
            .Select(x => "/" + x.RoutePattern.RawText!.TrimStart('/'))
            .ToList();

        // The action's answer, its data or problem details, is JSON; a challenge or a failed authorization is not.
        Assert.NotEmpty(protectedGets);
        foreach (var path in protectedGets)
            Assert.EndsWith("json", (await client.GetAsync(path)).Content.Headers.ContentType?.MediaType);
    }

    [Fact]
    public async Task Service_swagger_document_needs_the_swagger_login()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();

        Task<HttpResponseMessage> GetAsync(string? login)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/swagger/service/swagger.json");
            if (login is not null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(login)));
            return client.SendAsync(request);
        }

        var challenge = await GetAsync(null);
        Assert.Equal(HttpStatusCode.Unauthorized, challenge.StatusCode);
        Assert.Equal("Basic realm=\"Swagger\", charset=\"UTF-8\"", challenge.Headers.WwwAuthenticate.ToString());
        // A Basic value is the base64 of "user:password" in UTF-8; a wrong password must get the
        // same 401 as a request with no header.
        Assert.Equal(HttpStatusCode.Unauthorized, (await GetAsync("nsi:wrong")).StatusCode);
        var document = await GetAsync("NSI:nsi");
        Assert.Equal(HttpStatusCode.OK, document.StatusCode);
        // The body must hold the title text of the service document.
        Assert.Contains("Служебное АПИ", await document.Content.ReadAsStringAsync());
    }
}

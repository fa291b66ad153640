// Часть стенда внешних реестров ExternalHosts (см. Program.cs): не настоящий реестр.
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using static ExternalHosts.HostData;

namespace ExternalHosts;

/// <summary>
/// Сервер входа Keycloak под префиксом /keycloak: для любой области {realm} — документ OIDC
/// (/keycloak/realms/{realm}/.well-known/openid-configuration), ключи JWKS и выдача токена RS256
/// (POST form: client_id — получатель токена). Ключ подписи создаётся при запуске.
/// В настройках программы auth-server-url = адрес стенда + "/keycloak".
/// </summary>
public static class KeycloakHost
{
    public static void Map(WebApplication app)
    {
        // The signing key exists only in memory, unlike Keycloak's stored realm keys, so tokens
        // signed before a restart fail validation against the new JWKS.
        using var rsa = RSA.Create(2048);
        var key = rsa.ExportParameters(true);
        var kid = Guid.NewGuid().ToString("N");
        var host = app.MapGroup("/keycloak/realms/{realm}");

        string Issuer(HttpRequest request, string realm) => $"{request.Scheme}://{request.Host}/keycloak/realms/{realm}";

        host.MapGet(".well-known/openid-configuration", (HttpRequest request, string realm) => Json(new
        {
            issuer = Issuer(request, realm),
            jwks_uri = $"{Issuer(request, realm)}/protocol/openid-connect/certs",
            token_endpoint = $"{Issuer(request, realm)}/protocol/openid-connect/token",
            id_token_signing_alg_values_supported = new[] { "RS256" },
        }));

        host.MapGet("protocol/openid-connect/certs", () => Json(new
        {
            keys = new[] { new { kid, kty = "RSA", alg = "RS256", use = "sig", n = Base64Url.EncodeToString(key.Modulus), e = Base64Url.EncodeToString(key.Exponent) } }
        }));

        // Keycloak checks the client and the user's password before it issues a token; here any
        // form gets one, with client_id and username copied into the claims unchecked.
        host.MapPost("protocol/openid-connect/token", async (HttpRequest request, string realm) =>
        {
            var form = await request.ReadFormAsync();
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string Part(object value) => Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(value));
            var unsigned = Part(new { alg = "RS256", typ = "JWT", kid }) + "." + Part(new
            {
                iss = Issuer(request, realm), aud = form["client_id"].ToString(), azp = form["client_id"].ToString(),
                sub = Guid.NewGuid(), preferred_username = form["username"].ToString(), iat = now, exp = now + 300,
            });
            using var signer = RSA.Create(key);
            var signature = signer.SignData(Encoding.ASCII.GetBytes(unsigned), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return Json(new { access_token = $"{unsigned}.{Base64Url.EncodeToString(signature)}", token_type = "Bearer", expires_in = 300 });
        });
    }
}

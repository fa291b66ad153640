/*
 * Authenticates HTTP Basic requests against one username and password held in the scheme options,
 * which Program fills from configuration for the "SwaggerBasic" scheme. It decodes the
 * Authorization header and splits the credentials at the first colon. The username is compared
 * case-insensitively and the password exactly. On a match it issues a principal carrying only a
 * Name claim. Challenges add a WWW-Authenticate header naming the realm, so browsers show a login
 * prompt.
 */
using Microsoft.AspNetCore.Authentication;

using System;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;

namespace Sytadex.Nsi.Api
{
    public class StaticCredentialsBasicAuthenticationHandlerOptions : AuthenticationSchemeOptions
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Realm { get; set; }
    }

    public class StaticCredentialsBasicAuthenticationHandler : AuthenticationHandler<StaticCredentialsBasicAuthenticationHandlerOptions>
    {
        public StaticCredentialsBasicAuthenticationHandler(
            Microsoft.Extensions.Options.IOptionsMonitor<StaticCredentialsBasicAuthenticationHandlerOptions> options,
            Microsoft.Extensions.Logging.ILoggerFactory logger,
            UrlEncoder encoder,
            ISystemClock clock)
            : base(options, logger, encoder, clock)
        {
        }

        protected override async Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            // The header is set before the base challenge writes the 401 status.
            Response.Headers["WWW-Authenticate"] = $"Basic realm=\"{Options.Realm}\", charset=\"UTF-8\"";
            await base.HandleChallengeAsync(properties);
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            if (!Request.Headers.ContainsKey("Authorization"))
            {
                // Failing here leaves the request unauthenticated for this scheme.
                return Task.FromResult(AuthenticateResult.Fail("Missing Authorization Header"));
            }

            try
            {
                var authHeader = AuthenticationHeaderValue.Parse(Request.Headers["Authorization"]);
                var credentialBytes = Convert.FromBase64String(authHeader.Parameter);
                // The split is limited to two parts, so colons inside the password survive:
                // "admin:a:b" gives user "admin" and password "a:b". Input with no colon has no
                // second element; the index error is caught below.
                var credentials = Encoding.UTF8.GetString(credentialBytes).Split(new[] { ':' }, 2);
                var username = credentials[0];
                var password = credentials[1];

                // "Admin" and "admin" both match a configured "admin", but the password must match
                // character for character.
                if (username.ToLower().Equals(Options.UserName.ToLower()) && password.Equals(Options.Password))
                {
                    var claims = new[] { new Claim(ClaimTypes.Name, username) };
                    var identity = new ClaimsIdentity(claims, Scheme.Name);
                    var principal = new ClaimsPrincipal(identity);
                    var ticket = new AuthenticationTicket(principal, Scheme.Name);

                    return Task.FromResult(AuthenticateResult.Success(ticket));
                }

                return Task.FromResult(AuthenticateResult.Fail("Invalid username or password"));
            }
            catch
            {
                // Any parse error, such as bad Base64 or a missing parameter or colon, ends up
                // here.
                return Task.FromResult(AuthenticateResult.Fail("Invalid Authorization Header"));
            }
        }
    }
}

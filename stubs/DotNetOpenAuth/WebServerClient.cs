// Stand-in for DotNetOpenAuth.OAuth2.WebServerClient: only the resource owner password grant
// (ExchangeUserCredentialForToken), posted to the token endpoint over HTTP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DotNetOpenAuth.Messaging;

namespace DotNetOpenAuth.OAuth2
{
    public class WebServerClient
    {
        private readonly AuthorizationServerDescription _authorizationServer;
        private readonly string _clientIdentifier;
        private readonly string _clientSecret;

        public WebServerClient(AuthorizationServerDescription authorizationServer, string clientIdentifier = null, string clientSecret = null)
        {
            if (authorizationServer == null)
            {
                throw new ArgumentNullException("authorizationServer");
            }

            _authorizationServer = authorizationServer;
            _clientIdentifier = clientIdentifier;
            _clientSecret = clientSecret;
        }

        /// <summary>
        /// Posts grant_type=password with the user's name and password (and the scopes, if any) to the
        /// token endpoint and returns the issued token. Any failure - a refusal such as 400 invalid_grant,
        /// an unreachable server, or a reply without access_token - raises a ProtocolException.
        /// </summary>
        public IAuthorizationState ExchangeUserCredentialForToken(string userName, string password, IEnumerable<string> scopes = null)
        {
            var endpoint = _authorizationServer.TokenEndpoint;
            if (endpoint == null)
            {
                throw new ProtocolException("No token endpoint is set in the authorization server description.");
            }

            var scopeList = scopes == null ? new List<string>() : scopes.Where(s => !string.IsNullOrEmpty(s)).ToList();
            // A null user name or password is posted here as an empty string; DotNetOpenAuth's own
            // client rejects an empty user name and a null password with an argument exception
            // before it sends anything.
            var form = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("username", userName ?? string.Empty),
                new KeyValuePair<string, string>("password", password ?? string.Empty)
            };
            if (scopeList.Count > 0)
            {
                form.Add(new KeyValuePair<string, string>("scope", string.Join(" ", scopeList)));
            }

            var request = (HttpWebRequest)WebRequest.Create(endpoint);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Accept = "application/json";
            if (!string.IsNullOrEmpty(_clientIdentifier))
            {
                if (_clientSecret != null)
                {
                    // A confidential client authenticates with HTTP basic auth.
                    var pair = Uri.EscapeDataString(_clientIdentifier) + ":" + Uri.EscapeDataString(_clientSecret);
                    request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pair));
                }
                else
                {
                    // A public client only names itself.
                    form.Add(new KeyValuePair<string, string>("client_id", _clientIdentifier));
                }
            }

            var body = Encoding.UTF8.GetBytes(string.Join("&", form.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value))));
            var issued = DateTime.UtcNow;
            int status;
            string reply;
            try
            {
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    status = (int)response.StatusCode;
                    reply = ReadBody(response);
                }
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    throw new ProtocolException("The token request to " + endpoint + " failed: " + e.Message, e);
                }

                using (response)
                {
                    status = (int)response.StatusCode;
                    reply = ReadBody(response);
                }
            }

            Dictionary<string, string> fields;
            try
            {
                fields = TinyJson.ReadObject(reply);
            }
            catch (FormatException)
            {
                fields = new Dictionary<string, string>();
            }

            if (status < 200 || status > 299)
            {
                throw new ProtocolException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The token request was refused ({0}): {1}{2}",
                    status,
                    Field(fields, "error") ?? "no error code",
                    Field(fields, "error_description") != null ? " - " + Field(fields, "error_description") : string.Empty));
            }

            var accessToken = Field(fields, "access_token");
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new ProtocolException("The token reply has no access_token.");
            }

            var state = new AuthorizationState(scopeList)
            {
                AccessToken = accessToken,
                RefreshToken = Field(fields, "refresh_token"),
                AccessTokenIssueDateUtc = issued
            };

            double seconds;
            var expiresIn = Field(fields, "expires_in");
            if (expiresIn != null && double.TryParse(expiresIn, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                state.AccessTokenExpirationUtc = issued.AddSeconds(seconds);
            }

            var scope = Field(fields, "scope");
            if (!string.IsNullOrEmpty(scope))
            {
                state.Scope.Clear();
                state.Scope.UnionWith(scope.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }

            return state;
        }

        private static string ReadBody(HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            {
                if (stream == null)
                {
                    return string.Empty;
                }

                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }
    }
}

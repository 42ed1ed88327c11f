// Stand-in for DotNetOpenAuth.OAuth2.AuthorizationServerDescription: where the OAuth2 server's endpoints are.
using System;

namespace DotNetOpenAuth.OAuth2
{
    public class AuthorizationServerDescription
    {
        /// <summary>The URL the token requests (here the password grant) are posted to.</summary>
        public Uri TokenEndpoint { get; set; }

        /// <summary>The URL of the user authorization page (kept; the password grant does not use it).</summary>
        public Uri AuthorizationEndpoint { get; set; }
    }
}

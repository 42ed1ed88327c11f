// Stand-in for DotNetOpenAuth.OAuth2.IAuthorizationState and AuthorizationState: the token an OAuth2 server issued.
using System;
using System.Collections.Generic;

namespace DotNetOpenAuth.OAuth2
{
    public interface IAuthorizationState
    {
        string AccessToken { get; set; }

        string RefreshToken { get; set; }

        DateTime? AccessTokenIssueDateUtc { get; set; }

        DateTime? AccessTokenExpirationUtc { get; set; }

        HashSet<string> Scope { get; }
    }

    public class AuthorizationState : IAuthorizationState
    {
        private readonly HashSet<string> _scope = new HashSet<string>(StringComparer.Ordinal);

        public AuthorizationState(IEnumerable<string> scopes = null)
        {
            if (scopes != null)
            {
                _scope.UnionWith(scopes);
            }
        }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime? AccessTokenIssueDateUtc { get; set; }

        public DateTime? AccessTokenExpirationUtc { get; set; }

        public HashSet<string> Scope
        {
            get { return _scope; }
        }
    }
}

// Stand-in for DotNetOpenAuth.Messaging.ProtocolException: an OAuth2 exchange failed or was refused.
using System;

namespace DotNetOpenAuth.Messaging
{
    [Serializable]
    public class ProtocolException : Exception
    {
        public ProtocolException()
        {
        }

        public ProtocolException(string message)
            : base(message)
        {
        }

        public ProtocolException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

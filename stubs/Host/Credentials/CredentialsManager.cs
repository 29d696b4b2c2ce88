// Plain stand-in for the credential manager: there is no certificate thumbprint and no channel
// credentials, so the channel stays insecure on loopback.
using Grpc.Core;

namespace CredentialsManager.Framework.Registry
{
    public class RegistryReader
    {
        public string GetThumbprint()
        {
            return null;
        }
    }
}

namespace CredentialsManager.Framework.Credentials
{
    public class CredentialManagerRouter
    {
        public CredentialManagerRouter(string certificateLocation, string thumbprint)
        {
        }

        public ChannelCredentials GetChannelCredentials()
        {
            return null;
        }
    }
}

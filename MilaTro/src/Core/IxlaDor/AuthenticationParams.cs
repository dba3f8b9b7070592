/*
 * Builds one shared client credential from a client id, a secret and an application name when the
 * class is first used.
 */
using IxlaDor;

namespace MilaTro.Core.IxlaDor
{
    public class AuthenticationParams
    {
        public static ClientCredential clientCredential = new ClientCredential("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET", "YOUR_APPLICATION_NAME");
        public AuthenticationParams ()
        {
        }
    }
}

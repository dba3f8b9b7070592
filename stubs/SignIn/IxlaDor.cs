// Stand-in of the sign-in service's OAuth client library (IxlaDor). No OAuth: sign-in returns the
// account named by MILATRO_SIGNIN_ACCOUNT ("email,uniqueid"); with none set, the user cancelled.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace IxlaDor
{
    public class ClientCredential
    {
        public ClientCredential(string clientId, string clientSecret, string applicationName)
        {
        }
    }

    public class TokenCache
    {
        internal AuthenticationResult SignedIn;

        public void Clear()
        {
            SignedIn = null;
        }
    }

    /// <summary>
    /// The stand-in shows no sign-in page, so it does not use the activity.
    /// </summary>
    public class Parameters
    {
        public Parameters(object activity)
        {
        }
    }

    public class InteractiveAuthenticationRequest
    {
        public string Language { get; set; }
        public string Scope { get; set; }
    }

    public class UserInfo
    {
        public string Email { get; set; }
        public string UniqueId { get; set; }
    }

    public class AuthenticationResult
    {
        public UserInfo UserInfo { get; set; }
    }

    public class AuthenticationException : Exception
    {
        public AuthenticationException(string errorCode) : base(errorCode)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class TokenRefreshException : Exception
    {
        public AuthenticationResult ExpiredToken { get; set; }
    }

    public class AuthenticationContext
    {
        public AuthenticationContext(ClientCredential clientCredential, TokenCache tokenCache)
        {
            TokenCache = tokenCache;
        }

        public Uri AuthorityUri { get; set; }
        public Parameters Parameters { get; set; }
        public TokenCache TokenCache { get; }

        /// <summary>
        /// No account set: cancelled (TaskCanceledException); a setting not of the form
        /// "email,uniqueid": refused ("invalid_grant").
        /// </summary>
        public Task<AuthenticationResult> AcquireTokenAsync(InteractiveAuthenticationRequest request, CancellationToken cancellationToken)
        {
            string account = Environment.GetEnvironmentVariable("MILATRO_SIGNIN_ACCOUNT");
            if (string.IsNullOrWhiteSpace(account))
            {
                return Task.FromException<AuthenticationResult>(new TaskCanceledException("Sign-in cancelled"));
            }
            string[] parts = account.Split(',');
            if (parts.Length != 2 || parts[0].Trim().Length == 0 || parts[1].Trim().Length == 0)
            {
                return Task.FromException<AuthenticationResult>(new AuthenticationException("invalid_grant"));
            }
            TokenCache.SignedIn = new AuthenticationResult { UserInfo = new UserInfo { Email = parts[0].Trim(), UniqueId = parts[1].Trim() } };
            return Task.FromResult(TokenCache.SignedIn);
        }

        public Task LogoutAsync(AuthenticationResult authenticationResult, CancellationToken cancellationToken)
        {
            TokenCache.Clear();
            return Task.CompletedTask;
        }
    }

    public static class Logging
    {
        public static SourceSwitch Switch { get; } = new SourceSwitch("IxlaDor");
    }
}

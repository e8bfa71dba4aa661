// Stand-in for the sign-in / licence service, written for this project. The real service is outside code that
// cannot be had; this one knows no user and no machine, so it refuses every sign-in and every licence.
using System;
using System.Threading.Tasks;

using MelriZa.Abstractions.Interfaces.Auth;

namespace Licensing
{
    public class AuthService : IAuthService
    {
        public string ServiceProvider => "Licence service stand-in";
        public string ProductUrl => string.Empty;
        public Action PostAction => () => { };

        public IHardwareGate InitializeHardwareGate() => new HardwareGate();

        public bool IsPasswordValid(string password, string confirmationPassword = null) =>
            !string.IsNullOrEmpty(password) && (confirmationPassword == null || password == confirmationPassword);

        /// <summary>No session is ever opened.</summary>
        public bool IsOpenSession() => false;

        /// <summary>No credentials are accepted.</summary>
        public Task<bool> IsAuthorized(string userName, string pass) => Task.FromResult(false);

        /// <summary>There is no session and no stored id, so there is nothing to close or reset.</summary>
        public Task<bool> CloseAuthService(bool resetId = false) => Task.FromResult(true);
    }
}

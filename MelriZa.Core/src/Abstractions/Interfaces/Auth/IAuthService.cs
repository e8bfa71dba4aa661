/*
 * Declares authorization: provider and product details, a post action, a hardware gate factory,
 * password checks, session state, asynchronous credential checks and closing.
 */
using System;
using System.Threading.Tasks;

using MelriZa.Abstractions.Interfaces.Events;

namespace MelriZa.Abstractions.Interfaces.Auth
{
    /// <summary>
    /// Authorization Service Interface.
    /// </summary>
    public interface IAuthService
    {
        #region Initialization

        string ServiceProvider { get; }
        string ProductUrl { get; }
        Action PostAction { get; }

        #endregion
        #region Methods

        IHardwareGate InitializeHardwareGate();

        /// <summary>
        /// confirmationPassword defaults to null, so the method can be called with the password
        /// alone.
        /// </summary>
        bool IsPasswordValid(
            string password, string confirmationPassword = null);

        bool IsOpenSession();

        Task<bool> IsAuthorized(string userName, string pass);

        Task<bool> CloseAuthService(
            bool resetId = false);

        #endregion
    }
}

/*
 * Exposes a request code and a settable user code, and checks whether a code is stored and whether
 * access is authorized.
 */
namespace MelriZa.Abstractions.Interfaces.Auth
{
    /// <summary>
    /// HardwareGate Service Interface.
    /// </summary>
    public interface IHardwareGate
    {
        #region Properties

        string RequestCode { get; }

        string UserAuthCode { get; set; }
        #endregion

        #region Methods

        bool IsAuthCodeStored();

        bool IsAuthorized();

        #endregion
    }
}

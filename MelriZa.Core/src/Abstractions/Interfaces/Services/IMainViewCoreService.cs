using MelriZa.Model.Dtos.UI;

namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Core logic behind the main view.
    /// </summary>
    public interface IMainViewCoreService
    {
        /// <summary>
        /// Set initial values of data properties based on the features definitions.
        /// </summary>
        void SetInitialValues();
    }
}

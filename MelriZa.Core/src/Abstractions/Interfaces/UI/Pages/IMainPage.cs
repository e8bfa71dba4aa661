/*
 * A page acting as a main container, with a registration check and overlay messages.
 */
namespace MelriZa.Abstractions.Interfaces.UI.Pages
{
    public interface IMainPage : IPage, IMainContainerView
    {
        bool IsRegistered();

        void ShowOverlayMessage(string message);

        void HideOverlayMessage();
    }
}

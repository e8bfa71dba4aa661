/*
 * A view that can be shown, hidden, enabled, disabled and marked busy.
 */
namespace MelriZa.Abstractions.Interfaces.UI.Pages
{
    public interface IPage : IView
    {
        bool IsBusy { get; set; }

        bool IsShown();
        void Show();
        void Hide();

        void Disable();
        void Enable();
    }
}

/*
 * Window contract over IView: active, busy and topmost state, dialog or plain display,
 * window-state changes, enabling, start-up placement with optional top and left offsets, and
 * margin adjustment.
 */
using MelriZa.Enums.Host;

namespace MelriZa.Abstractions.Interfaces.UI.Windows
{
    public interface IWindow : IView
    {
        bool IsActive { get; }

        bool IsBusy { get; set; }

        bool Topmost { get; set; }

        bool? ShowDialog();

        void Show();
        void Close();
        void Minimize();
        void Maximize();
        void Restore();

        void Disable();

        void Enable();

        void SetWindowStartupLocation(TLWindowStartupLocation location, double top = 0, double left = 0);

        void AdjustMargins(double left, double top, double right, double bottom);
    }
}

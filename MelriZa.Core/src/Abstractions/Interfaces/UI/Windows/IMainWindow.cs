/*
 * A window that is also a main container, with a ForceClose flag.
 */
using MelriZa.Abstractions.Interfaces.UI;

namespace MelriZa.Abstractions.Interfaces.UI.Windows
{
    public interface IMainWindow : IWindow, IMainContainerView
    {
        bool ForceClose { get; set; }
    }
}

using MelriZa.Abstractions.BaseControls;

namespace MelriZa.CustomControls.Windows
{
    /// <summary>
    /// Plain window on WindowBase, with the system frame and no template of its own; the
    /// authorization window derives from it.
    /// </summary>
    public class TLWindow : WindowBase
    {
    }
}

/*
 * A view that only adds access to its main container view.
 */
namespace MelriZa.Abstractions.Interfaces.UI.Controls
{
    public interface IMenuUserControl : IView
    {
        IMainContainerView MainContainerView { get; }
    }
}

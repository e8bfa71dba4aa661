/*
 * A view whose only added operation is resetting itself.
 */
namespace MelriZa.Abstractions.Interfaces.UI.Tools
{
    public interface IVisualizationToolsView : IView
    {
        void Reset();
    }
}

/*
 * A tools view that hands the app and list owner to its base constructor, then builds its
 * markup-defined content.
 */
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Tools;

namespace MelriZa.Views.Tools;

public partial class VisualizationToolsHorizView : VisualizationToolsViewBase, IVisualizationToolsView
{
    public VisualizationToolsHorizView(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Resources are applied before InitializeComponent, so they are already in place when the
        // markup loads.
        SetResources(app);
        InitializeComponent();
    }
}

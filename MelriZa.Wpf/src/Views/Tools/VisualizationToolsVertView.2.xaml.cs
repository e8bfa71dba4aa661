/*
 * Creates the vertical visualization tools view. The app and list owner go to the base class, and
 * resources are set before the XAML content is built.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Tools;

namespace MelriZa.Views.Tools
{
    public partial class VisualizationToolsVertView : VisualizationToolsViewBase
    {
        public VisualizationToolsVertView(IApp app, IListOwnerView listOwner
        ) : base(app, listOwner)
        {
            SetResources(app);
            InitializeComponent();
        }
    }
}

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

using MelriZa.Abstractions.Interfaces.Auth;
using MelriZa.Abstractions.Interfaces.UI.Auth;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Services;
using MelriZa.Views.Pages;

namespace MelriZa.Start
{
    /// <summary>
    /// A ribbon button's command: takes the host's interface, runs the licence check and, when this
    /// machine is authorized, opens the feature T (one of the types ViewInitializer.InitializeFeature
    /// builds).
    /// </summary>
    public abstract class FeatureCommand<T> : IExternalCommand where T : class, IMainUserControl
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            RevitApp app = AddInApplication.App;
            app.UIApplication = commandData.Application;
            (AddInApplication.MainPage as MainPageView)?.SetDockablePane(commandData.Application.GetDockablePane(AddInApplication.PaneId));

            if (!IsAuthorized(app))
                return Result.Cancelled;

            app.StateManager.FeaturesStorage.LoadFeature<T>().GetAwaiter().GetResult();
            return Result.Succeeded;
        }

        /// <summary>
        /// The licence service's gate for this machine; the authorization dialog shows unless the gate
        /// has a stored code.
        /// </summary>
        private static bool IsAuthorized(RevitApp app)
        {
            IHardwareGate hardwareGate = app.AuthService.InitializeHardwareGate();
            IAuthHardwareView authView = ((ViewInitializer)app.ViewInitializer).InitializeWindow<IAuthHardwareView>(hardwareGate);
            authView.Service.LaunchDialogIfNeeded();
            return authView.Data.IsAuthorized;
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class FilterCommand : FeatureCommand<IFilterView<ElementItem>> { }

    [Transaction(TransactionMode.Manual)]
    public class CreationCommand : FeatureCommand<ICreationView<ElementItem>> { }

    [Transaction(TransactionMode.Manual)]
    public class EditionCommand : FeatureCommand<IEditionView<ElementItem>> { }

    [Transaction(TransactionMode.Manual)]
    public class SolidsCommand : FeatureCommand<ISolidsView<ElementItem>> { }

    [Transaction(TransactionMode.Manual)]
    public class XpressCommand : FeatureCommand<IXpressView<RoomItem>> { }
}

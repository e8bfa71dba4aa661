/*
 * Provides an abstract base for a main WPF user control that owns exactly one typed list control,
 * plus optional listing, operation and visualization-tools components. Each of these children is
 * set by a derived class or from outside. Resource setup and preview key handling are fanned out
 * from this control to whichever of those children implement the matching base type. Derived
 * classes override GetData and GetService to supply their data and core service.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Tools;

namespace MelriZa.Abstractions.BaseControls
{
    /// <summary>
    /// T must be a reference type with a parameterless constructor that implements
    /// IListItem&lt;T&gt;.
    /// </summary>
    public abstract class MainOneListOwnerControlBase<T> : MainUserControlBase
        , IMainListOwnerUserControl<T> //implementation
        where T : class, IListItem<T>, new()
    {
        #region Properties
        public IListControl<T> ListControl { get; protected set; }

        public IListingComponent ListingComponent { get; set; }

        public IOperationComponent OperationComponent { get; set; }
        public IVisualizationToolsView VisualizationToolsView { get; protected set; }
        #endregion

        #region Public Constructor
        protected MainOneListOwnerControlBase(IApp app, string viewTitle = "Main Feature") : base(app, viewTitle)
        {
        }
        #endregion

        #region Services
        /// <summary>
        /// Returns null unless a derived control overrides it, so callers must handle a missing
        /// data object.
        /// </summary>
        public virtual IMainControlData GetData() { return null; }
        public virtual IMainControlCoreService GetService() { return null; }
        #endregion

        #region Implement ListOwnerView
        /// <summary>
        /// Always yields exactly one element, which is null before ListControl is set or after
        /// ClearListControlsValue runs.
        /// </summary>
        public IEnumerable<IListControl> GetListControls() { yield return ListControl; }
        public void ClearListControlsValue() { ListControl = null; }
        #endregion

        #region Methods

        public override void SetResources(IApp? app = null)
        {
            // Children receive the App property rather than the app argument. Children that are
            // not IView are skipped silently.
            base.SetResources(app);
            (ListControl as IView)?.SetResources(App);
            (ListingComponent as IView)?.SetResources(App);
            (OperationComponent as IView)?.SetResources(App);
            (VisualizationToolsView as IView)?.SetResources(App);
        }
        /// <summary>
        /// Only the list, listing and operation components receive the key event. The visualization
        /// tools view does not.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            (ListControl as global::MelriZa.Abstractions.BaseControls.UserControlBase)
                ?.Control_PreviewKeyDown(sender, e);
            (ListingComponent as global::MelriZa.Abstractions.BaseControls.UserControlBase)
                ?.Control_PreviewKeyDown(sender, e);
            (OperationComponent as global::MelriZa.Abstractions.BaseControls.UserControlBase)
                ?.Control_PreviewKeyDown(sender, e);
        }
        #endregion

        #region Remaining Interface Implementation

        // IView renaming to allow usable on component

        // Properties
        double IView.Height { get => Height; set => Height = value; }
        /// <summary>
        /// These explicit IView members map straight onto the control's inherited WPF size
        /// properties.
        /// </summary>
        double IView.Width { get => Width; set => Width = value; }
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }

        // Methods
        object IView.FindName(string uIElement) => base.FindName(uIElement);

        #endregion
    }
}

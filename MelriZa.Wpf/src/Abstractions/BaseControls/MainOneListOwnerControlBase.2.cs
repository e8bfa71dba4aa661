/*
 * Main control that owns one list control along with listing, operation and visualization
 * components. Resource updates are passed down to every component. Key presses are forwarded to
 * the components that derive from UserControlBase.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.TreeList;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract partial class MainOneListOwnerControlBase<T> : MainUserControlBase, IMainListOwnerUserControl<T>
        where T : class, IListItem<T>, new()
    {
        #region INHERIT
        //CONSTRUCTORS
        protected MainOneListOwnerControlBase(IApp app, string viewTitle = "Main Feature") : base(app, viewTitle) { }
        //INTERFACES IMPELEMENTATIONS
        public virtual IMainControlData GetData()
        {
            // Null defaults, which subclasses override to supply their data and service.
            return default;
        }
        public virtual IMainControlCoreService GetService()
        {
            return default;
        }
        public IEnumerable<IListControl> GetListControls()
        {
            // Always returns a one-item list. After ClearListControlsValue that item is null.
            return new List<IListControl> { ListControl };
        }
        public void ClearListControlsValue()
        {
            // Only drops the reference; the list control itself is not disposed here.
            ListControl = null;
        }
        //BASE CONTROL METHODS
        public override void SetResources(IApp app = null)
        {
            // This control's resources are set first. The child components then receive App, not
            // the app argument, so a different app passed in reaches only this control.
            base.SetResources(app);
            ListControl?.SetResources(App);
            ListingComponent?.SetResources(App);
            OperationComponent?.SetResources(App);
            VisualizationToolsView?.SetResources(App);
        }
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            (ListControl as UserControlBase)?.Control_PreviewKeyDown(sender, e);
            (ListingComponent as UserControlBase)?.Control_PreviewKeyDown(sender, e);
            (OperationComponent as UserControlBase)?.Control_PreviewKeyDown(sender, e);
        }
        #endregion
    }
}

/*
 * Base for listing components placed in a list owner view. It stores the owner and returns null
 * from GetData and GetService until a subclass overrides them. A button handler opens the element
 * filter feature.
 */
using System.Windows;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class ListingControlBase : AppControlBase
    {
        #region INHERITED
        //CONSTRUCTORS
        public ListingControlBase(IApp app, IListOwnerView listOwner) : base(app)
        {
            ListOwner = listOwner;
        }
        //INTERFACE MEMBERS
        public virtual IListingData GetData()
        {
            // Null default, for subclasses that keep no listing data.
            return default;
        }
        public virtual IListingComponentCoreService GetService()
        {
            return default;
        }
        #endregion

        #region EVENT
        protected virtual void OpenTlFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // Loads the filter view for ElementItem, shown on top. App itself is used without a
            // null check.
            App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<MelriZa.Model.Tree.Items.ElementItem>>(Direction.OnTop);
        }
        #endregion
    }
}

/*
 * Base for listing views tied to an owner list view. GetData and GetService default to null so
 * subclasses can supply their own listing data and service, and a button handler opens the
 * ElementItem filter view.
 */
using System.Windows;
using MelriZa.Enums;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.CustomControls.TreeList;
using MelriZa.Model.Tree.Items;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Features;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class ListingControlBase : AppControlBase
    {
        public IListOwnerView ListOwner { get; }

        public ListingControlBase(IApp app, IListOwnerView listOwner) : base(app) 
        {
            ListOwner = listOwner;
        }

        /// <summary>
        /// Null here means this listing supplies no data unless a subclass overrides the method.
        /// </summary>
        public virtual IListingData GetData()
        {
            return null;
        }
        public virtual IListingComponentCoreService GetService()
        {
            return null;
        }


        // Methods:
        protected virtual void OpenTlFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // Loads the ElementItem filter view through the app's feature storage on the left
            // side. A missing state manager or storage makes the click a no-op.
            this.App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Left, false);
        }
    }
}

/*
 * Holds the state and top-level actions of the filter feature. The constructor captures the view,
 * its list control's data and service, a host filter operation and the app retriever, and loads
 * the category names. Filter rows for categories, families, types and parameters live in
 * view.Data. SetCollections replays each row's selection process in cascade order so that cached
 * item sets and name lists are rebuilt, and the main container is disabled while it works. The
 * preFilteredItems field is shared with the selection and filtering methods and supplies parameter
 * names, parameter values and filter input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.Filter;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Features;

/// <inheritdoc />
/// <summary>
/// A service class that handles the core logic related to the UI and behavior of <see cref="IFilterView{T}"/> elements.
/// </summary>
public partial class FilterViewCoreService<T> : BaseViewCoreService, IMainControlCoreService where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// The associated <see cref="IFilterView{T}"/>.
    /// </summary>
    private readonly IFilterView<T> view;

    /// <summary>
    /// The <see cref="IFilterView{T}"/>.ListControl.Data.
    /// </summary>
    private readonly ListControlData<T> listData;

    /// <summary>
    /// The <see cref="IFilterView{T}"/>.ListControl.Service.
    /// </summary>
    private readonly ListControlCoreService<T> listService;

    /// <summary>
    /// The associated <see cref="IFilterOperation{T}"/>.
    /// </summary>
    private readonly IFilterOperation<T> operation;

    /// <summary>
    /// The associated <see cref="IDataRetriever"/>.
    /// </summary>
    private readonly IDataRetriever retriever;

    /// <summary>
    /// The collection of pre-filtered items.
    /// </summary>
    private ObservableCollection<T> preFilteredItems;

    /// <summary>
    /// Initializes a new instance of the <see cref="FilterViewCoreService{T}"/> class.
    /// </summary>
    /// <param name="app">The <see cref="IApp"/>.</param>
    /// <param name="filterView">The associated <see cref="IFilterView{T}"/>.</param>
    public FilterViewCoreService(IApp app, IFilterView<T> filterView) : base(app)
    {
        view = filterView;
        listData = view.ListControl.Data;
        listService = view.ListControl.Service;
        // The filter operation for element type T comes from the app's operation initializer. It
        // supplies parameter names and values and does the per-parameter filtering.
        operation = App.OperationInitializer.InitializeHostOperation<IFilterOperation<T>, T>();
        retriever = App.Retriever;
        // Category names are loaded here, so view.Data must already exist when the service is
        // built. Family, type and parameter names stay empty until categories are processed.
        SetCategoryNames();
    }

    /// <inheritdoc cref="IMainControlCoreService.SetInitialValues"/>
    public void SetInitialValues()
    {
        // Resets the list control with the elements status label. It then replaces every row and
        // name collection with a new empty one, which drops prior selections, the IDs to send and
        // the send tooltip.
        view.ListControl?.SetListInitialValues(StatusStrings.Elements, true);
        view.Data!.CategoryItems = [];
        view.Data.FamilyItems = [];
        view.Data.FamilyNames = [];
        view.Data.TypeItems = [];
        view.Data.TypeNames = [];
        view.Data.ParameterItems = [];
        view.Data.ParameterNames = [];
        view.Data.IdsToSend = [];
        view.Data.SendItemsToolTip = null;
    }

    /// <inheritdoc cref="IMainControlCoreService.ResetToInitialState"/>
    public void ResetToInitialState()
    {
        SetInitialValues();
        // The window size is restored only when the view has default settings and the state
        // manager exposes a main window. Otherwise only the data reset above happens.
        if (view.DefaultWindowSettings != null)
        {
            if (App.StateManager?.MainWindow != null)
            {
                App.StateManager.MainWindow.Width = view.DefaultWindowSettings.WindowWidth;
                App.StateManager.MainWindow.Height = view.DefaultWindowSettings.WindowHeight;
            }
        }
    }

    /// <summary>
    /// Sets the collections to the <see cref="IFilterView{T}"/> instance.
    /// </summary>
    public async void SetCollections(bool selectFirstOrDefault = false)
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // The list is emptied first so that earlier results are not shown next to the rebuilt
            // rows.
            listService?.EmptyList(true);

            // Each row collection is copied into a snapshot list, or an empty list when Data or
            // the collection is null. The loops below then walk stable lists while the selection
            // processes reassign or clear the collections in view.Data.
            var familyItems = view.Data?.FamilyItems != null ? [.. view.Data.FamilyItems] : new List<FamilyItem<T>>();
            var categoryItems = view.Data?.CategoryItems != null ? [.. view.Data.CategoryItems] : new List<CategoryItem<T>>();
            var typeItems = view.Data?.TypeItems != null ? [.. view.Data.TypeItems] : new List<TypeItem<T>>();
            var parameterItems = view.Data?.ParameterItems != null ? [.. view.Data.ParameterItems] : new List<ParameterItem>();

            // Waits on TaskUtils.Suspension(500) before the rows are reprocessed.
            await TaskUtils.Suspension(500);

            // The order is categories, then families, then types. Each level's selection process
            // fetches the items and name lists that the next level relies on. After each loop the
            // snapshot is written back as a fresh collection.
            if (categoryItems?.Count > 0)
            {
                foreach (var categoryItem in categoryItems)
                {
                    CategorySelectionProcess(categoryItem);
                }

                view.Data.CategoryItems = [.. categoryItems];
            }

            if (familyItems?.Count > 0)
            {
                foreach (var familyItem in familyItems)
                {
                    FamilySelectionProcess(familyItem);
                }

                view.Data.FamilyItems = [.. familyItems];
            }

            if (typeItems?.Count > 0)
            {
                foreach (var typeItem in typeItems)
                {
                    TypeSelectionProcess(typeItem);
                }

                view.Data.TypeItems = [.. typeItems];
            }

            // preFilteredItems is recomputed here only when some category row has a real name,
            // meaning not empty and not the select-category placeholder. Otherwise the earlier
            // value stays and the parameter rows below use it.
            if (view.Data.CategoryItems.Any(c => !string.IsNullOrEmpty(c.CategoryName) && c.CategoryName != GeneralStrings.Category_SelectCategory))
            {
                preFilteredItems = GetPreFilteredItems();
            }

            if (parameterItems.Count > 0)
            {
                // The parameter rows are emptied during the loop and then set again from the
                // snapshot. Each ParameterSelectionProcess call refreshes that row's values
                // against preFilteredItems.
                view.Data.ParameterItems = [];
                foreach (var parameterItem in parameterItems)
                {
                    ParameterSelectionProcess(parameterItem);
                }

                view.Data.ParameterItems = [.. parameterItems];
            }
        }
        catch
        {
            // Ignored
        }
        finally
        {
            // Re-enabling sits in finally, so the container comes back even when the catch above
            // swallows an exception.
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// <inheritdoc cref="IMainControlCoreService.ExportToCSV"/>
    /// </summary>
    public void ExportToCSV()
    {
        // Hands the list control's current data to the ExportItemsToCSV extension on this service.
        this.ExportItemsToCSV(view.ListControl.Data);
    }
}

/*
 * Main list-owning control for filtering items T. It holds four combo-box filter controls, for
 * categories, families, types and parameters, plus generic FilterData<T> and a
 * FilterViewCoreService<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features;


namespace MelriZa.Abstractions.Interfaces.UI.Features
{
    /// <summary>
    /// Each filter control exposes a settable combo-box name and can move focus to that combo box.
    /// </summary>
    public interface IFilterItemsControl
    {
        string ComboBoxName { get; set; }

        void FocusOnComboBox();
    }

    public interface IFilterView<T> : IMainListOwnerUserControl<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        IFilterItemsControl CategoriesControl { get; }
        IFilterItemsControl FamiliesControl { get; }
        IFilterItemsControl TypesControl { get; }
        IFilterItemsControl ParametersControl { get; }

        FilterData<T> Data { get; }

        new FilterViewCoreService<T> Service { get; }
    }
}

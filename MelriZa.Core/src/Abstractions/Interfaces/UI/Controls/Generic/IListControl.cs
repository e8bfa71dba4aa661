/*
 * Typed list control adding settable ListControlData<T> and a ListControlCoreService<T>. T needs
 * only IListItem<T> and a parameterless constructor, not BimListItem<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.UI.Controls.Generic
{
    public interface IListControl<T> : IListControl where T : IListItem<T>, new()
    {
        ListControlData<T> Data { get; set; }

        new ListControlCoreService<T> Service { get; }
    }
}

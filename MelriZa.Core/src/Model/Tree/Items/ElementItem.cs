using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Model.Tree.Items;

/// <summary>
/// List item for a model element or an element type; for a type, ElementsCount holds how many
/// placed elements use it.
/// </summary>
public class ElementItem : BimListItem<ElementItem>, IListItem<ElementItem>
{
    #region Public Properties

    public int ElementsCount
    {
        get => elements_count;
        set
        {
            if (elements_count == value)
            {
                return;
            }

            elements_count = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region Private Fields

    private int elements_count;

    #endregion

    #region Methods

    public override ElementItem Clone(bool cloneId = true)
    {
        // The base copies the shared item data and the children; the count is added here.
        var clone = base.Clone(cloneId);
        clone.ElementsCount = ElementsCount;
        return clone;
    }

    #endregion
}

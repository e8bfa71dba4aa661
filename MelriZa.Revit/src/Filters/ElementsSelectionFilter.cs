using System.Collections;
using MelriZa.Extensions;
using ISelectionFilter = Autodesk.Revit.UI.Selection.ISelectionFilter;

namespace MelriZa.Filters;

/// <summary>
/// Selection filter for <see cref="Element"/> instances. 
/// It allows including or not one or more categories of <see cref="Element"/> instances.
/// </summary>
public class ElementsSelectionFilter : ISelectionFilter
{
    /// <summary>
    /// Used only by the single category constructor; the categories collection is used only by the
    /// other one.
    /// </summary>
    private readonly BuiltInCategory? category;
    private readonly ICollection<BuiltInCategory> categories;

    /// <summary>
    /// Flag to determine if there is a unique category to be filtered or several
    /// </summary>
    private readonly bool isMultiCategory;

    /// <summary>
    /// When set, only basic or stacked walls and face walls pass for the walls category.
    /// </summary>
    private readonly bool onlyBasicWalls;

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="category">Element's category to be included in the selection</param>
    public ElementsSelectionFilter(BuiltInCategory category = BuiltInCategory.INVALID, bool onlyBasicWalls = false)
    {
        // Leaving category as INVALID lets every element through, including elements with no
        // category.
        isMultiCategory = false;
        this.category = category;
        this.onlyBasicWalls = onlyBasicWalls;
    }

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="categories">Element category collection to be included in the selection</param>
    public ElementsSelectionFilter(ICollection<BuiltInCategory> categories, bool onlyBasicWalls = false)
    {
        // A null or empty collection makes AllowElement reject every element.
        isMultiCategory = true;
        this.categories = categories;
        this.onlyBasicWalls = onlyBasicWalls;
    }

    /// <summary>
    /// Decides whether the element may be picked; element references are never allowed.
    /// </summary>
    public bool AllowElement(Element element)
    {
        var allow = false;

        if (isMultiCategory)
        {
            // Null or empty categories reject everything, which is the opposite of the single
            // category case.
            if (!(categories?.Count > 0))
                return false;

            // The loop does not stop on a match; allow, once set to true, is never reset.
            foreach (var cat in categories)
            {
                // A null element or category gives a null id, which never equals a category value,
                // so it is skipped.
                if (element?.Category?.Id?.GetValue() != (long)cat)
                    continue;

                var categoryId = (long)BuiltInCategory.OST_Walls;
                // Special condition to ignore Chases type wall instances
                if ((long)cat == categoryId && this.onlyBasicWalls)
                {
                    // Curtain walls and other wall kinds are left out; face walls are kept even
                    // though they are not Wall instances.
                    if (element is Wall { WallType.Kind: WallKind.Basic or WallKind.Stacked } || element is FaceWall)
                        allow = true;
                }
                // General condition
                else
                    allow = true;
            }
        }
        else
        {
            // No category given means no restriction.
            if (this.category is null || this.category == BuiltInCategory.INVALID)
                return true;

            // Elements with no category are rejected once a category is set.
            if (element?.Category?.Id is null)
                return false;

            if (element?.Category?.Id?.GetValue() == (long)this.category)
            {
                var categoryId = (long)BuiltInCategory.OST_Walls;

                // Special condition to ignore Chases type wall instances
                if ((long)this.category == categoryId && this.onlyBasicWalls)
                {
                    if (element is Wall { WallType.Kind: WallKind.Basic or WallKind.Stacked } || element is FaceWall)
                        allow = true;
                }
                // General condition
                else
                    allow = true;
            }
        }

        return allow;
    }

    /// <summary>
    /// Returning false here means only whole elements can be picked, never faces or edges.
    /// </summary>
    public bool AllowReference(Reference refer, XYZ point)
    {
        return false;
    }
}

using System.Collections;
using MelriZa.Extensions;
using ISelectionFilter = Autodesk.Revit.UI.Selection.ISelectionFilter;

namespace MelriZa.Filters;

/// <summary>
/// Selection filter for <see cref="Face"/> instances . 
/// It allows including or not one or more categories of <see cref="Element"/> instances.
/// </summary>
public class FaceSelectionFilter : ISelectionFilter
{
    /// <summary>
    /// Needed to turn a picked reference back into its element and geometry.
    /// </summary>
    private readonly Document document;

    private readonly BuiltInCategory? category;
    private readonly ICollection<BuiltInCategory> categories;

    /// <summary>
    /// Flag to determine if there is a unique category to be filtered or several
    /// </summary>
    private readonly bool isMultiCategory;

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="document">Active document</param>
    /// <param name="category">Element's category to be included in the selection</param>
    public FaceSelectionFilter(Document document, BuiltInCategory category = BuiltInCategory.INVALID)
    {
        // The single category constructor with INVALID lets every element through.
        this.document = document;
        isMultiCategory = false;
        this.category = category;
    }

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="document">Active document</param>
    /// <param name="categories">Element category collection to be included in the selection</param>
    public FaceSelectionFilter(Document document, ICollection<BuiltInCategory> categories)
    {
        // A null or empty collection makes AllowElement reject every element.
        this.document = document;
        isMultiCategory = true;
        this.categories = categories;
    }

    /// <summary>
    /// Unlike the element filter, walls here are always limited to basic and stacked kinds, and
    /// face walls are not let through.
    /// </summary>
    public bool AllowElement(Element element)
    {
        var allow = false;

        if (isMultiCategory)
        {
            if (!(categories?.Count > 0))
                return false;

            foreach (var cat in categories)
            {
                if (element?.Category?.Id?.GetValue() != (long)cat)
                    continue;

                var categoryId = (long)BuiltInCategory.OST_Walls;
                // Special condition to ignore Chases type wall instances
                if ((long)cat == categoryId)
                {
                    // Curtain walls and other wall kinds are left out for the walls category.
                    if (element is Wall { WallType.Kind: WallKind.Basic or WallKind.Stacked })
                        allow = true;
                }
                // General condition
                else
                    allow = true;
            }
        }
        else
        {
            // No category given means no restriction on elements.
            if (this.category is null || this.category == BuiltInCategory.INVALID)
                return true;

            if (element?.Category?.Id is null)
                return false;

            // No wall kind check in the single category case, so every wall in the category
            // passes.
            if (element?.Category?.Id?.GetValue() == (long)this.category)
                allow = true;
        }

        return allow;
    }

    /// <summary>
    /// Lets only references that resolve to a face through.
    /// </summary>
    public bool AllowReference(Reference refer, XYZ point)
    {
        // The referenced element must exist in this document; a null element would throw before
        // the null check below.
        var geoObj = document.GetElement(refer).GetGeometryObjectFromReference(refer);

        // A reference with no geometry object is rejected.
        if (geoObj is null)
            return false;

        if (geoObj is Face)
            return true;

        return false;
    }
}

// Stand-in for the Revit API, written for this project: built-in categories and category objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    /// <summary>Category ids are these values (negative, like the callers' literal ids -2000051 and -2000066).</summary>
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Lines = -2000051,
        OST_RoomSeparationLines = -2000066,
        OST_ArcWallRectProfile = -2001001, OST_BeamCutProfiles, OST_Ceilings, OST_ColumnCutProfiles, OST_Columns,
        OST_CornerWallRectProfile, OST_Doors, OST_Floors, OST_Levels, OST_Parts, OST_Reveals, OST_Roofs, OST_Rooms,
        OST_StructuralColumns, OST_StructuralFoundation, OST_StructuralFraming, OST_Walls, OST_Windows, OST_Cornices,
    }

    public enum CategoryType { Model }

    public class Category
    {
        private readonly Document document;
        private readonly BuiltInCategory key;
        private readonly List<Category> subCategories;

        internal Category(Document document, BuiltInCategory key)
        {
            this.document = document;
            this.key = key;
            Id = new ElementId((long)key);
            // OST_StructuralFraming is shown as "Structural Framing".
            Name = System.Enum.IsDefined(key) ? Regex.Replace(key.ToString().Substring(4), "(?<=[a-z])(?=[A-Z])", " ") : key.ToString();
        }

        /// <summary>A category that is not built in (an imported file, or one of its layers).</summary>
        internal Category(Document document, ElementId id, string name, List<Category> subCategories)
        {
            this.document = document;
            key = BuiltInCategory.INVALID;
            Id = id; Name = name; this.subCategories = subCategories;
        }

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.Get(categoryId);

        public ElementId Id { get; }
        public string Name { get; }
        public CategoryType CategoryType => CategoryType.Model;
        public bool AllowsBoundParameters => key != BuiltInCategory.OST_RoomSeparationLines;
        public bool get_AllowsVisibilityControl(View view) => true;

        /// <summary>Room separation lines are a subcategory of lines; an imported file's layers are its subcategories.</summary>
        public CategoryNameMap SubCategories =>
            new CategoryNameMap(subCategories ?? (key == BuiltInCategory.OST_Lines ? new List<Category> { document.Settings.Categories.Get(BuiltInCategory.OST_RoomSeparationLines) } : new List<Category>()));
    }

    public class CategoryNameMap : IEnumerable
    {
        private readonly List<Category> items;
        internal CategoryNameMap(IEnumerable<Category> items) { this.items = items.ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}

// Stand-in for the Revit API, written for this project: views with the display state they keep.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum PartsVisibility { Unset, ShowPartsOnly, ShowOriginalOnly, ShowPartsAndOriginal, ShowOriginal }
    public enum TemporaryViewMode { TemporaryHideIsolate }

    public class View : Element
    {
        private PartsVisibility partsVisibility = PartsVisibility.ShowPartsAndOriginal;
        private SketchPlane sketchPlane;
        private HashSet<ElementId> hidden = new HashSet<ElementId>(), hiddenCategories = new HashSet<ElementId>();
        private HashSet<ElementId> isolated;
        private Dictionary<ElementId, OverrideGraphicSettings> categoryOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private Dictionary<ElementId, OverrideGraphicSettings> elementOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        /// <summary>Host side (examples and tests): a plan view of a level (no level: a view with no level, as a 3D view).</summary>
        public View(Document document, string name, Level genLevel) : base(document, BuiltInCategory.INVALID, name)
        {
            GenLevel = genLevel;
            if (genLevel is not null)
                sketchPlane = SketchPlane.Create(document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, genLevel.Elevation)));
        }

        public Level GenLevel { get; }
        public XYZ Origin => XYZ.Zero;
        public bool IsTemplate => false;

        public SketchPlane SketchPlane
        {
            get => sketchPlane;
            set { Track(sketchPlane, v => sketchPlane = v); sketchPlane = value; }
        }

        public PartsVisibility PartsVisibility
        {
            get => partsVisibility;
            set { Track(partsVisibility, v => partsVisibility = v); partsVisibility = value; }
        }

        /// <summary>Changes one of the view's sets or maps as a copy, so that RollBack can put the old one back.</summary>
        private void Change<T>(ref T field, T copy, System.Action<T> restore)
        {
            Track(field, restore);
            field = copy;
        }

        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            var copy = new HashSet<ElementId>(hiddenCategories);
            if (hide) copy.Add(categoryId); else copy.Remove(categoryId);
            Change(ref hiddenCategories, copy, v => hiddenCategories = v);
        }

        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) =>
            categoryOverrides.TryGetValue(categoryId, out OverrideGraphicSettings o) ? o : new OverrideGraphicSettings();

        public void SetCategoryOverrides(ElementId categoryId, OverrideGraphicSettings overrideGraphicSettings) =>
            Change(ref categoryOverrides, new Dictionary<ElementId, OverrideGraphicSettings>(categoryOverrides) { [categoryId] = overrideGraphicSettings }, v => categoryOverrides = v);

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings) =>
            Change(ref elementOverrides, new Dictionary<ElementId, OverrideGraphicSettings>(elementOverrides) { [elementId] = overrideGraphicSettings }, v => elementOverrides = v);

        public void HideElements(ICollection<ElementId> elementIdSet) =>
            Change(ref hidden, new HashSet<ElementId>(hidden.Concat(elementIdSet)), v => hidden = v);

        public void UnhideElements(ICollection<ElementId> elementIdSet) =>
            Change(ref hidden, new HashSet<ElementId>(hidden.Except(elementIdSet)), v => hidden = v);

        /// <summary>Only these elements stay shown until the temporary mode is ended.</summary>
        public void IsolateElementsTemporary(ICollection<ElementId> elementIds) =>
            Change(ref isolated, new HashSet<ElementId>(elementIds), v => isolated = v);

        public bool IsTemporaryHideIsolateActive() => isolated is not null;
        public bool IsInTemporaryViewMode(TemporaryViewMode mode) => isolated is not null;
        public void DisableTemporaryViewMode(TemporaryViewMode mode) => Change(ref isolated, null, v => isolated = v);

        internal bool HidesElement(Element e) =>
            hidden.Contains(e.Id) || (e.Category is Category c && hiddenCategories.Contains(c.Id)) || (isolated is not null && !isolated.Contains(e.Id));
    }

    public class View3D : View
    {
        private BoundingBoxXYZ sectionBox;
        private bool sectionBoxActive;

        /// <summary>Host side (examples and tests): a 3D view.</summary>
        public View3D(Document document, string name) : base(document, name, null) { }

        public bool IsSectionBoxActive
        {
            get => sectionBoxActive;
            set { Track(sectionBoxActive, v => sectionBoxActive = v); sectionBoxActive = value; }
        }

        public BoundingBoxXYZ GetSectionBox() => sectionBox;

        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            Track(sectionBox, v => sectionBox = v);
            sectionBox = boundingBox;
            IsSectionBoxActive = true;
        }
    }

    public class ViewSheet : View
    {
        internal ViewSheet(Document document, string name) : base(document, name, null) { }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        internal byte Red { get; }
        internal byte Green { get; }
        internal byte Blue { get; }
    }

    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings() { }

        public int Transparency { get; private set; }
        internal Color SurfaceForegroundPatternColor { get; private set; }
        internal ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        internal bool SurfaceForegroundPatternVisible { get; private set; } = true;

        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) { Transparency = transparency; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) { SurfaceForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId fillPatternId) { SurfaceForegroundPatternId = fillPatternId; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternVisible(bool isVisible) { SurfaceForegroundPatternVisible = isVisible; return this; }
    }

    public class Level : Element
    {
        private double elevation;

        /// <summary>Host side (examples and tests): a level at an elevation in feet.</summary>
        public Level(Document document, string name, double elevation) : base(document, BuiltInCategory.OST_Levels, name)
        {
            this.elevation = elevation;
            AddParameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT, StorageType.Double, 4.0);
        }

        public double Elevation
        {
            get => elevation;
            set { Track(elevation, v => elevation = v); elevation = value; }
        }
    }

    public class Material : Element
    {
        /// <summary>The callers' id for the materials category.</summary>
        internal const BuiltInCategory MaterialsCategory = (BuiltInCategory)(-2000700);
        private ElementId surfaceForegroundPatternId = ElementId.InvalidElementId;

        /// <summary>Host side (examples and tests): a material.</summary>
        public Material(Document document, string name) : base(document, MaterialsCategory, name) { }

        public ElementId SurfaceForegroundPatternId
        {
            get => surfaceForegroundPatternId;
            set { Track(surfaceForegroundPatternId, v => surfaceForegroundPatternId = v); surfaceForegroundPatternId = value; }
        }
    }

    public class GraphicsStyle : Element
    {
        internal GraphicsStyle(Document document, Category category, string name = null) : base(document, BuiltInCategory.INVALID, name ?? category.Name) { GraphicsStyleCategory = category; }
        public Category GraphicsStyleCategory { get; }
    }

    public enum FillPatternTarget { Drafting }

    public class FillPattern
    {
        /// <summary>Host side (examples and tests): a pattern (solid, or of grids of lines).</summary>
        public FillPattern(FillPatternTarget target, bool isSolidFill, int gridCount) { Target = target; IsSolidFill = isSolidFill; GridCount = gridCount; }
        public bool IsSolidFill { get; }
        public FillPatternTarget Target { get; }
        public int GridCount { get; }
    }

    public class FillPatternElement : Element
    {
        private readonly FillPattern pattern;
        /// <summary>Host side (examples and tests): a fill pattern of the document.</summary>
        public FillPatternElement(Document document, string name, FillPattern pattern) : base(document, BuiltInCategory.INVALID, name) { this.pattern = pattern; }
        public FillPattern GetFillPattern() => pattern;
    }
}

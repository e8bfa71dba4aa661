// Stand-in for the Revit API, written for this project: walls, floors, ceilings and their types and layers.
// A wall's solid is the box its centre line, type width and height make (slant, openings and joins are not cut
// into it: the host would shape it further).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class HostObject : Element
    {
        internal HostObject(Document document, BuiltInCategory category) : base(document, category) { }

        /// <summary>Ids of the family instances hosted by this element.</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
            Document.ElementsOf<FamilyInstance>().Where(f => f.Host == this).Select(f => f.Id).ToList();

        public override string Name { get => Document.GetElement(TypeId)?.Name ?? base.Name; set => base.Name = value; }
    }

    public enum WallKind { Basic, Stacked, Curtain }
    public enum WallFunction { Interior, Exterior }
    public enum WallCrossSection { Vertical, SingleSlanted }

    /// <summary>Values of WALL_KEY_REF_PARAM.</summary>
    public enum WallLocationLine { WallCenterline, CoreCenterline, FinishFaceExterior, FinishFaceInterior, CoreExterior, CoreInterior }

    public enum JoinType { Abut, Miter, SquareOff }

    public class Wall : HostObject
    {
        private readonly LocationCurve location;
        private bool flipped;
        private double userHeight;
        private WallLocationLine keyRef = WallLocationLine.WallCenterline;
        private WallCrossSection crossSection = WallCrossSection.Vertical;

        private Wall(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool structural)
            : base(document, BuiltInCategory.OST_Walls)
        {
            TypeId = wallTypeId;
            LevelId = levelId;
            location = new LocationCurve(this, curve);
            userHeight = height;
            // With a top level the height follows the levels; the value set is kept for when the wall is unconnected again.
            AddComputed(BuiltInParameter.WALL_USER_HEIGHT_PARAM, StorageType.Double, () => Height, v => { Track(userHeight, o => userHeight = o); userHeight = (double)v; });
            AddParameter(BuiltInParameter.WALL_BASE_OFFSET, StorageType.Double, offset);
            AddParameter(BuiltInParameter.WALL_HEIGHT_TYPE, StorageType.ElementId, ElementId.InvalidElementId);
            AddParameter(BuiltInParameter.WALL_TOP_OFFSET, StorageType.Double, 0.0);
            // Another location line leaves the wall in place and moves its location curve onto that line.
            AddComputed(BuiltInParameter.WALL_KEY_REF_PARAM, StorageType.Integer, () => (int)keyRef, v =>
            {
                Curve centre = CenterCurve();
                Track(keyRef, o => keyRef = o);
                keyRef = (WallLocationLine)(int)v;
                double toLine = WallType?.GetCompoundStructure()?.GetOffsetForLocationLine(keyRef) ?? 0;
                location.Curve = centre.CreateOffset(-(flipped ? -1 : 1) * toLine, XYZ.BasisZ);
            });
            AddParameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, StorageType.Integer, 1);
            AddParameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, StorageType.Integer, structural ? 1 : 0);
            AddParameter(BuiltInParameter.WALL_SINGLE_SLANT_ANGLE_FROM_VERTICAL, StorageType.Double, 0.0);
            AddParameter(BuiltInParameter.SLANTED_WALL_CONSTRAINT_ANGLE, StorageType.Integer, 0);
            AddComputed(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, StorageType.Double, () => WallType?.Width ?? 0.0);
            AddComputed(BuiltInParameter.CURVE_ELEM_LENGTH, StorageType.Double, () => location.Curve.Length);
            AddComputed(BuiltInParameter.ELEM_TYPE_PARAM, StorageType.ElementId, () => TypeId);
        }

        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            if (document.GetElement(wallTypeId) is not Autodesk.Revit.DB.WallType || document.GetElement(levelId) is not Level)
                throw new ArgumentException("The wall type or the level is not in the document.");
            if (curve.Length < ApplicationServices.Application.ShortCurveToleranceValue)
                throw new ArgumentException("The curve is too short for a wall.");
            var wall = new Wall(document, curve.Clone(), wallTypeId, levelId, height, offset, structural);
            if (flip) wall.flipped = true;
            return wall;
        }

        public override Location Location => location;
        public WallType WallType
        {
            get => Document.GetElement(TypeId) as WallType;
            set => ChangeTypeId(value.Id);
        }

        public WallCrossSection CrossSection
        {
            get => crossSection;
            set { Track(crossSection, v => crossSection = v); crossSection = value; }
        }

        public bool IsStackedWall => WallType?.Kind == WallKind.Stacked;
        public IList<ElementId> GetStackedWallMemberIds() => new List<ElementId>();
        public CurtainGrid CurtainGrid => WallType?.Kind == WallKind.Curtain ? new CurtainGrid() : null;

        /// <summary>Swaps the exterior and interior sides about the location line.</summary>
        public void Flip()
        {
            Track(flipped, v => flipped = v);
            flipped = !flipped;
        }

        /// <summary>The exterior side: left of the location curve (right once flipped).</summary>
        internal XYZ ExteriorNormalAt(double parameter) => XYZ.BasisZ.CrossProduct(location.Curve.TangentAt(parameter)).Normalize().Multiply(flipped ? -1 : 1);

        /// <summary>The centre line, found from the location line the wall is drawn on.</summary>
        internal Curve CenterCurve()
        {
            CompoundStructure cs = WallType?.GetCompoundStructure();
            double toLine = cs?.GetOffsetForLocationLine(keyRef) ?? 0;
            // CreateOffset moves a positive distance to the curve's right, the exterior once flipped.
            return Math.Abs(toLine) < 1e-12 ? location.Curve : location.Curve.CreateOffset((flipped ? -1 : 1) * toLine, XYZ.BasisZ);
        }

        internal double BaseElevation =>
            ((Document.GetElement(LevelId) as Level)?.Elevation ?? 0) + get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

        internal double Height
        {
            get
            {
                if (Document.GetElement(get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) is Level top)
                    return top.Elevation + get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble() - BaseElevation;
                return userHeight;
            }
        }

        /// <summary>Faces: bottom, top, then the sides along the right of the curve, end 1, the left and end 0.</summary>
        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            double width = WallType?.Width ?? 0;
            if (width <= 0 || Height <= 0) yield break;
            Curve centre = CenterCurve();
            double z = BaseElevation;
            List<XYZ> Flat(Curve c) => c.Tessellate().Select(p => new XYZ(p.X, p.Y, z)).ToList();
            // CreateOffset moves a positive distance to the right: the loop runs along the right side and back
            // along the left one, counter-clockwise.
            List<XYZ> right = Flat(centre.CreateOffset(width / 2, XYZ.BasisZ));
            List<XYZ> left = Flat(centre.CreateOffset(-width / 2, XYZ.BasisZ));
            var loop = right.Concat(Enumerable.Reverse(left)).ToList();
            Solid box = Solid.Extrude(new List<List<XYZ>> { loop }, XYZ.BasisZ, Height);
            // Each side face shows the material of the outer layer on its side.
            IList<CompoundStructureLayer> layers = WallType?.GetCompoundStructure()?.GetLayers();
            if (layers?.Count > 0)
                foreach (bool exterior in new[] { true, false })
                    foreach (int i in SideFaceIndexes(exterior)) box.FaceList[i].MaterialElementId = (exterior ? layers[0] : layers[^1]).MaterialId;
            yield return box;
        }

        /// <summary>Indexes of the faces on one side (see BuildGeometry); the exterior is on the left unless flipped.</summary>
        internal IEnumerable<int> SideFaceIndexes(bool exterior)
        {
            int pieces = CenterCurve().Tessellate().Count - 1;
            bool rightSide = exterior == flipped;
            return Enumerable.Range(rightSide ? 2 : 2 + pieces + 1, pieces);
        }

        /// <summary>A wall on the same curve with the same type, level, flip and parameter values.</summary>
        internal override Element CopyInPlace()
        {
            var copy = new Wall(Document, location.Curve.Clone(), TypeId, LevelId, userHeight, 0, false) { flipped = flipped, crossSection = crossSection };
            foreach (Parameter p in Parameters)
            {
                Parameter q = copy.LookupParameter(p.Definition.Name);
                if (q is not null && !p.IsReadOnly && !q.IsReadOnly) q.CopyValueFrom(p);
            }
            return copy;
        }

        /// <summary>Deleting a wall type deletes the walls of that type.</summary>
        internal override bool DependsOn(Element other) => other.Id == TypeId;
    }

    public class FaceWall : HostObject
    {
        internal FaceWall(Document document) : base(document, BuiltInCategory.OST_Walls) { }
    }

    public class CurtainGrid
    {
        internal CurtainGrid() { }
        /// <summary>The stand-in holds no curtain panels.</summary>
        public ICollection<ElementId> GetPanelIds() => new List<ElementId>();
    }

    public class CurtainSystem : HostObject
    {
        internal CurtainSystem(Document document) : base(document, BuiltInCategory.INVALID) { }
    }

    /// <summary>A slab from its sketch loops: the top lies at the level plus the height offset, the type's thickness below it.</summary>
    public class CeilingAndFloor : HostObject
    {
        private readonly List<CurveLoop> sketch;
        private readonly BuiltInParameter offsetParameter;

        internal CeilingAndFloor(Document document, BuiltInCategory category, IList<CurveLoop> loops, ElementId typeId, ElementId levelId, BuiltInParameter offsetParameter)
            : base(document, category)
        {
            if (loops is null || loops.Count == 0 || loops.Any(l => !l.Any() || !l.IsClosed))
                throw new ArgumentException("The boundary must be closed loops.");
            if (document.GetElement(typeId) is not HostObjAttributes || document.GetElement(levelId) is not Level)
                throw new ArgumentException("The type or the level is not in the document.");
            sketch = loops.ToList();
            TypeId = typeId;
            LevelId = levelId;
            this.offsetParameter = offsetParameter;
            AddParameter(offsetParameter, StorageType.Double, 0.0);
            AddComputed(BuiltInParameter.LEVEL_PARAM, StorageType.ElementId, () => LevelId);
            AddComputed(BuiltInParameter.ELEM_TYPE_PARAM, StorageType.ElementId, () => TypeId);
        }

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            double thickness = (Document.GetElement(TypeId) as HostObjAttributes)?.Thickness ?? 0;
            if (thickness <= 0) yield break;
            double top = ((Document.GetElement(LevelId) as Level)?.Elevation ?? 0) + get_Parameter(offsetParameter).AsDouble();
            var loops = sketch.Select(l => GeometryCreationUtilities.CurveLoopPoints(l).Select(p => new XYZ(p.X, p.Y, top - thickness)).ToList()).ToList();
            yield return Solid.Extrude(loops, XYZ.BasisZ, thickness);
        }
    }

    public class Floor : CeilingAndFloor
    {
        private Floor(Document document, IList<CurveLoop> loops, ElementId typeId, ElementId levelId)
            : base(document, BuiltInCategory.OST_Floors, loops, typeId, levelId, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM)
        {
            AddParameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL, StorageType.Integer, 0);
        }

        public static Floor Create(Document document, IList<CurveLoop> profile, ElementId floorTypeId, ElementId levelId) =>
            new Floor(document, profile, floorTypeId, levelId);

        public FloorType FloorType => Document.GetElement(TypeId) as FloorType;
    }

    public class Ceiling : CeilingAndFloor
    {
        private Ceiling(Document document, IList<CurveLoop> loops, ElementId typeId, ElementId levelId)
            : base(document, BuiltInCategory.OST_Ceilings, loops, typeId, levelId, BuiltInParameter.CEILING_HEIGHTABOVELEVEL_PARAM) { }

        public static Ceiling Create(Document document, IList<CurveLoop> curveLoops, ElementId ceilingTypeId, ElementId levelId) =>
            new Ceiling(document, curveLoops, ceilingTypeId, levelId);
    }

    public class RoofBase : HostObject
    {
        internal RoofBase(Document document) : base(document, BuiltInCategory.OST_Roofs) { }

        /// <summary>Host side (examples and tests): a roof of the type on the level (with no geometry in the stand-in).</summary>
        public RoofBase(Document document, RoofType roofType, Level level) : this(document)
        {
            TypeId = roofType.Id;
            LevelId = level.Id;
        }
    }

    public class HostObjAttributes : ElementType
    {
        private CompoundStructure structure;

        internal HostObjAttributes(Document document, BuiltInCategory category, string name, string familyName, CompoundStructure structure)
            : base(document, category, name, familyName)
        {
            this.structure = structure;
        }

        public CompoundStructure GetCompoundStructure() => structure?.Copy();

        public void SetCompoundStructure(CompoundStructure structure)
        {
            Track(this.structure, v => this.structure = v);
            this.structure = structure.Copy();
        }

        internal double Thickness => structure?.Width ?? 0;
    }

    public class WallType : HostObjAttributes
    {
        private readonly double width;
        private WallFunction function = WallFunction.Exterior;

        /// <summary>Host side (examples and tests): a wall type of one structural layer, or of the layers given.</summary>
        public WallType(Document document, string name, WallKind kind, double width, CompoundStructure structure = null)
            : base(document, BuiltInCategory.OST_Walls, name, kind == WallKind.Basic ? "Basic Wall" : kind == WallKind.Curtain ? "Curtain Wall" : "Stacked Wall",
                   structure ?? (kind == WallKind.Basic ? CompoundStructure.CreateSingleLayer(width) : null))
        {
            Kind = kind;
            this.width = width;
            AddParameter(BuiltInParameter.SYMBOL_CURTAIN_WALL_SYSPANEL_PLUMBCHECK, StorageType.Integer, 0);
        }

        public WallKind Kind { get; }
        public double Width => GetCompoundStructure()?.Width ?? width;

        public WallFunction Function
        {
            get => function;
            set { Track(function, v => function = v); function = value; }
        }

        internal override ElementType CopyAs(string name) =>
            new WallType(Document, name, Kind, width, GetCompoundStructure()) { function = function };
    }

    public class FloorType : HostObjAttributes
    {
        /// <summary>Host side (examples and tests): a floor type of one structural layer.</summary>
        public FloorType(Document document, string name, double thickness)
            : base(document, BuiltInCategory.OST_Floors, name, "Floor", CompoundStructure.CreateSingleLayer(thickness)) { }
    }

    public class CeilingType : HostObjAttributes
    {
        /// <summary>Host side (examples and tests): a ceiling type of one layer.</summary>
        public CeilingType(Document document, string name, double thickness)
            : base(document, BuiltInCategory.OST_Ceilings, name, "Compound Ceiling", CompoundStructure.CreateSingleLayer(thickness)) { }
    }

    public class RoofType : HostObjAttributes
    {
        /// <summary>Host side (examples and tests): a roof type.</summary>
        public RoofType(Document document, string name) : base(document, BuiltInCategory.OST_Roofs, name, "Basic Roof", null) { }
    }

    public enum ShellLayerType { Exterior, Interior }
    public enum MaterialFunctionAssignment { Structure, Substrate, Insulation, Finish1, Finish2, Membrane }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width; Function = function; MaterialId = materialId;
        }

        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; }
    }

    /// <summary>Layers from the exterior to the interior; the shell layers are the outer ones on each side, the core lies between.</summary>
    public class CompoundStructure
    {
        private List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
        private int exteriorShells, interiorShells;

        private CompoundStructure() { }

        /// <summary>Host side (examples and tests): a structure from its layers, exterior first, with its shell layer counts.</summary>
        public CompoundStructure(IList<CompoundStructureLayer> layers, int exteriorShellLayers = 0, int interiorShellLayers = 0)
        {
            this.layers = layers.ToList();
            SetNumberOfShellLayers(ShellLayerType.Exterior, exteriorShellLayers);
            SetNumberOfShellLayers(ShellLayerType.Interior, interiorShellLayers);
        }

        internal static CompoundStructure CreateSingleLayer(double width) =>
            new CompoundStructure(new[] { new CompoundStructureLayer(width, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId) });

        internal CompoundStructure Copy() => new CompoundStructure
        {
            layers = layers.Select(l => new CompoundStructureLayer(l.Width, l.Function, l.MaterialId)).ToList(),
            exteriorShells = exteriorShells, interiorShells = interiorShells, StructuralMaterialIndex = StructuralMaterialIndex,
        };

        internal double Width => layers.Sum(l => l.Width);

        public int StructuralMaterialIndex { get; set; }
        public IList<CompoundStructureLayer> GetLayers() => layers.ToList();

        public void SetLayers(IList<CompoundStructureLayer> layers)
        {
            this.layers = layers.ToList();
            exteriorShells = Math.Min(exteriorShells, this.layers.Count);
            interiorShells = Math.Min(interiorShells, this.layers.Count - exteriorShells);
        }

        public int GetNumberOfShellLayers(ShellLayerType shellLayerType) => shellLayerType == ShellLayerType.Exterior ? exteriorShells : interiorShells;

        public void SetNumberOfShellLayers(ShellLayerType shellLayerType, int numLayers)
        {
            int other = shellLayerType == ShellLayerType.Exterior ? interiorShells : exteriorShells;
            if (numLayers < 0 || numLayers + other > layers.Count) throw new ArgumentException("Too many shell layers.");
            if (shellLayerType == ShellLayerType.Exterior) exteriorShells = numLayers; else interiorShells = numLayers;
        }

        /// <summary>A layer is valid when it has a positive width and stands at that index.</summary>
        public bool IsLayerValid(int layerIdx, CompoundStructureLayer layer) =>
            layerIdx >= 0 && layerIdx < layers.Count && layer is not null && layer.Width > 0 && layers[layerIdx] == layer;

        /// <summary>Signed distance from the centre of the structure to the line, positive toward the exterior.</summary>
        public double GetOffsetForLocationLine(WallLocationLine wallLocationLine)
        {
            double half = Width / 2;
            double coreExterior = half - layers.Take(exteriorShells).Sum(l => l.Width);
            double coreInterior = -half + layers.Skip(layers.Count - interiorShells).Sum(l => l.Width);
            return wallLocationLine switch
            {
                WallLocationLine.FinishFaceExterior => half,
                WallLocationLine.FinishFaceInterior => -half,
                WallLocationLine.CoreExterior => coreExterior,
                WallLocationLine.CoreInterior => coreInterior,
                WallLocationLine.CoreCenterline => (coreExterior + coreInterior) / 2,
                _ => 0,
            };
        }
    }

    public enum WallSide { Exterior, Interior }
    public enum WallSweepType { Sweep, Reveal }

    public class WallSweepInfo
    {
        public WallSweepInfo(WallSweepType wallSweepType, bool isVertical) { WallSweepType = wallSweepType; IsVertical = isVertical; }
        internal WallSweepType WallSweepType { get; }
        internal bool IsVertical { get; }
        public WallSide WallSide { get; set; }
        public double Distance { get; set; }
        public double WallOffset { get; set; }
    }

    /// <summary>A sweep or reveal along a wall (kept with its settings; the host would add its profile's solid).</summary>
    public class WallSweep : Element
    {
        private WallSweep(Wall wall, ElementId profileId, WallSweepInfo info)
            : base(wall.Document, info.WallSweepType == WallSweepType.Reveal ? BuiltInCategory.OST_Reveals : BuiltInCategory.INVALID)
        {
            HostWall = wall; ProfileId = profileId; Info = info;
        }

        public static WallSweep Create(Wall wall, ElementId wallSweepTypeId, WallSweepInfo wallSweepInfo) => new WallSweep(wall, wallSweepTypeId, wallSweepInfo);

        internal Wall HostWall { get; }
        internal ElementId ProfileId { get; }
        internal WallSweepInfo Info { get; }
        /// <summary>Host side (tests): the settings the sweep was made with, and the wall it runs along.</summary>
        public WallSweepInfo GetWallSweepInfo() => Info;
        public IList<ElementId> GetHostIds() => new List<ElementId> { HostWall.Id };
        internal override bool DependsOn(Element other) => other == HostWall;
    }
}

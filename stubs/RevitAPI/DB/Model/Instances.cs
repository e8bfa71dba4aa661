// Stand-in for the Revit API, written for this project: family instances and symbols, links and imports.
// An instance's geometry is its symbol's geometry placed by the instance transform; hosts are not cut by it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Instance : Element
    {
        internal Instance(Document document, BuiltInCategory category) : base(document, category) { }

        public virtual Transform GetTransform() => Transform.Identity;
        public Transform GetTotalTransform() => GetTransform();
    }

    public class Family : Element
    {
        internal Family(Document document, string name) : base(document, BuiltInCategory.INVALID, name) { }
    }

    public class FamilySymbol : ElementType
    {
        private readonly List<GeometryObject> geometry;
        private bool active;

        /// <summary>Host side (examples and tests): a family type whose geometry is a box, width along X and depth
        /// along Y centred on the origin, height up Z from it.</summary>
        public FamilySymbol(Document document, BuiltInCategory category, string familyName, string name, double width, double depth, double height)
            : base(document, category, name, familyName)
        {
            Family = document.ElementsOf<Family>().FirstOrDefault(f => f.Name == familyName) ?? new Family(document, familyName);
            var box = new List<XYZ> { new XYZ(-width / 2, -depth / 2, 0), new XYZ(width / 2, -depth / 2, 0), new XYZ(width / 2, depth / 2, 0), new XYZ(-width / 2, depth / 2, 0) };
            geometry = new List<GeometryObject> { Solid.Extrude(new List<List<XYZ>> { box }, XYZ.BasisZ, height) };
            Height = height;
            AddParameter(BuiltInParameter.FAMILY_WIDTH_PARAM, StorageType.Double, width);
            AddParameter(BuiltInParameter.GENERIC_WIDTH, StorageType.Double, width);
            if (category == BuiltInCategory.OST_Doors) AddParameter(BuiltInParameter.DOOR_WIDTH, StorageType.Double, width);
        }

        public Family Family { get; }
        public bool IsActive => active;
        internal double Height { get; }

        public void Activate()
        {
            Track(active, v => active = v);
            active = true;
        }

        /// <summary>A fresh copy each time, so that each instance numbers its own faces.</summary>
        internal GeometryElement SymbolGeometry => new GeometryElement(geometry).GetTransformed(Transform.Identity);
    }

    public class FamilyInstance : Instance
    {
        private readonly LocationPoint location;
        private readonly LocationCurve locationCurve;
        private XYZ facing, hand;
        private readonly bool[] framingJoinAllowed = { true, true };

        internal FamilyInstance(Document document, XYZ point, FamilySymbol symbol, Element host, Level level)
            : base(document, symbol.CategoryKey)
        {
            TypeId = symbol.Id;
            Host = host;
            LevelId = level?.Id ?? host?.LevelId ?? ElementId.InvalidElementId;
            location = new LocationPoint(this, point);
            // A hosted instance faces the host's exterior; hand is facing turned a quarter clockwise.
            facing = host is Wall w && w.Location is LocationCurve lc ? w.ExteriorNormalAt(lc.Curve.ClampedParameter(point)) : XYZ.BasisY;
            hand = facing.CrossProduct(XYZ.BasisZ).Normalize();
            double LevelElevation() => (Document.GetElement(LevelId) as Level)?.Elevation ?? 0;
            Func<object> offset = () => location.Point.Z - LevelElevation();
            Action<object> move = v => location.Point = new XYZ(location.Point.X, location.Point.Y, LevelElevation() + (double)v);
            AddComputed(BuiltInParameter.LEVEL_PARAM, StorageType.ElementId, () => LevelId);
            AddComputed(BuiltInParameter.INSTANCE_ELEVATION_PARAM, StorageType.Double, offset, move);
            if (CategoryKey is BuiltInCategory.OST_Doors or BuiltInCategory.OST_Windows)
                AddComputed(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM, StorageType.Double, offset, move);
            AddComputed(BuiltInParameter.ELEM_TYPE_PARAM, StorageType.ElementId, () => TypeId);
        }

        /// <summary>Host side (examples and tests): a framing member along a line: the symbol's width across it and its
        /// height hanging below it (the line is the member's top).</summary>
        public FamilyInstance(Document document, Line curve, FamilySymbol symbol, Level level) : base(document, symbol.CategoryKey)
        {
            TypeId = symbol.Id;
            LevelId = level?.Id ?? ElementId.InvalidElementId;
            locationCurve = new LocationCurve(this, curve);
            facing = XYZ.BasisZ.CrossProduct(curve.Direction).Normalize();
            hand = curve.Direction;
            double LevelElevation() => (Document.GetElement(LevelId) as Level)?.Elevation ?? 0;
            AddComputed(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, StorageType.ElementId, () => LevelId);
            AddComputed(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION, StorageType.Double, () => locationCurve.Curve.GetEndPoint(0).Z - LevelElevation());
            AddParameter(BuiltInParameter.Z_JUSTIFICATION, StorageType.Integer, 0);
            AddComputed(BuiltInParameter.ELEM_TYPE_PARAM, StorageType.ElementId, () => TypeId);
        }

        public override Location Location => (Location)location ?? locationCurve;
        public FamilySymbol Symbol => Document.GetElement(TypeId) as FamilySymbol;
        /// <summary>An instance is named after its type.</summary>
        public override string Name { get => Symbol?.Name ?? base.Name; set => base.Name = value; }
        public Element Host { get; }
        public Element SuperComponent { get; internal set; }

        /// <summary>The host curve's parameter at the instance's point.</summary>
        public double HostParameter => Host?.Location is LocationCurve lc && location is not null ? lc.Curve.ClampedParameter(location.Point) : 0;

        public XYZ FacingOrientation => facing;

        public bool flipFacing()
        {
            Track(facing, v => facing = v);
            facing = facing.Negate();
            return true;
        }

        public bool flipHand()
        {
            Track(hand, v => hand = v);
            hand = hand.Negate();
            return true;
        }

        public override Transform GetTransform() =>
            new Transform(location?.Point ?? locationCurve.Curve.GetEndPoint(0), hand, facing, hand.CrossProduct(facing).Normalize());

        public ICollection<ElementId> GetSubComponentIds() =>
            Document.ElementsOf<FamilyInstance>().Where(f => f.SuperComponent == this).Select(f => f.Id).ToList();

        /// <summary>The symbol's geometry, not placed.</summary>
        public GeometryElement GetOriginalGeometry(Options options) => Symbol?.SymbolGeometry;

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            if (Symbol is not FamilySymbol s) yield break;
            if (locationCurve is null) { yield return new GeometryInstance(s.SymbolGeometry, GetTransform()); yield break; }
            XYZ a = locationCurve.Curve.GetEndPoint(0), b = locationCurve.Curve.GetEndPoint(1);
            XYZ across = XYZ.BasisZ.CrossProduct(b.Subtract(a)).Normalize().Multiply(s.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM).AsDouble() / 2);
            XYZ down = XYZ.BasisZ.Multiply(-s.Height);
            var section = new List<XYZ> { a.Subtract(across), a.Add(across), a.Add(across).Add(down), a.Subtract(across).Add(down) };
            yield return Solid.Extrude(new List<List<XYZ>> { section }, b.Subtract(a), a.DistanceTo(b));
        }

        internal override bool DependsOn(Element other) => other == Host || other == SuperComponent;

        internal void SetFramingJoinAllowed(int end, bool allowed)
        {
            Track(framingJoinAllowed[end], v => framingJoinAllowed[end] = v);
            framingJoinAllowed[end] = allowed;
        }
    }

    public class RevitLinkInstance : Instance
    {
        private readonly Document linked;
        private readonly Transform transform;

        /// <summary>Host side (examples and tests): places a linked model in the host model.</summary>
        public RevitLinkInstance(Document document, Document linkDocument, Transform transform) : base(document, BuiltInCategory.INVALID)
        {
            linked = linkDocument;
            linked.IsLinked = true;
            this.transform = transform;
        }

        public Document GetLinkDocument() => linked;
        public override Transform GetTransform() => transform;
    }

    /// <summary>An imported drawing: its geometry placed by a transform. Its category is named after the file and
    /// has one subcategory per layer; each piece of geometry carries its layer's graphics style (named after the file).</summary>
    public class ImportInstance : Instance
    {
        private readonly List<GeometryObject> geometry = new List<GeometryObject>();
        private readonly Transform transform;

        /// <summary>Host side (examples and tests): an import of a file ("plan.dwg") with its curves by layer name.</summary>
        public ImportInstance(Document document, string fileName, IDictionary<string, IList<GeometryObject>> layers, Transform transform)
            : base(document, BuiltInCategory.INVALID)
        {
            this.transform = transform;
            Name = fileName;
            CustomCategory = document.Settings.Categories.AddCustom(fileName, layers.Keys);
            foreach (Category layer in CustomCategory.SubCategories)
            {
                var style = new GraphicsStyle(document, layer, fileName);
                foreach (GeometryObject o in layers[layer.Name])
                {
                    GeometryObject copy = GeometryTransforms.Of(o, Transform.Identity);
                    copy.GraphicsStyleId = style.Id;
                    geometry.Add(copy);
                }
            }
        }

        public override Transform GetTransform() => transform;

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            yield return new GeometryInstance(new GeometryElement(geometry).GetTransformed(Transform.Identity), transform);
        }
    }
}

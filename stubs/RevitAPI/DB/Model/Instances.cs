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
            AddParameter(BuiltInParameter.FAMILY_WIDTH_PARAM, StorageType.Double, width);
            AddParameter(BuiltInParameter.GENERIC_WIDTH, StorageType.Double, width);
            if (category == BuiltInCategory.OST_Doors) AddParameter(BuiltInParameter.DOOR_WIDTH, StorageType.Double, width);
        }

        public Family Family { get; }
        public bool IsActive => active;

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

        public override Location Location => location;
        public FamilySymbol Symbol => Document.GetElement(TypeId) as FamilySymbol;
        public Element Host { get; }
        public Element SuperComponent { get; internal set; }

        /// <summary>The host curve's parameter at the instance's point.</summary>
        public double HostParameter => Host?.Location is LocationCurve lc ? lc.Curve.ClampedParameter(location.Point) : 0;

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

        public override Transform GetTransform() => new Transform(location.Point, hand, facing, hand.CrossProduct(facing).Normalize());

        public ICollection<ElementId> GetSubComponentIds() =>
            Document.ElementsOf<FamilyInstance>().Where(f => f.SuperComponent == this).Select(f => f.Id).ToList();

        /// <summary>The symbol's geometry, not placed.</summary>
        public GeometryElement GetOriginalGeometry(Options options) => Symbol?.SymbolGeometry;

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            if (Symbol is FamilySymbol s) yield return new GeometryInstance(s.SymbolGeometry, GetTransform());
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

    /// <summary>An imported drawing: its geometry placed by a transform.</summary>
    public class ImportInstance : Instance
    {
        private readonly List<GeometryObject> geometry;
        private readonly Transform transform;

        /// <summary>Host side (examples and tests): an import of the geometry given, placed by the transform.</summary>
        public ImportInstance(Document document, IEnumerable<GeometryObject> geometry, Transform transform) : base(document, BuiltInCategory.INVALID)
        {
            this.geometry = geometry.ToList();
            this.transform = transform;
        }

        public override Transform GetTransform() => transform;

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            yield return new GeometryInstance(new GeometryElement(geometry), transform);
        }
    }
}

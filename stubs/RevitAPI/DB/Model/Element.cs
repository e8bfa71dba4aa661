// Stand-in for the Revit API, written for this project: elements, element types and locations.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element
    {
        private readonly Dictionary<BuiltInParameter, Parameter> builtIn = new Dictionary<BuiltInParameter, Parameter>();
        private string name;
        internal BuiltInCategory CategoryKey;
        internal ElementId TypeId = ElementId.InvalidElementId;
        private ElementId levelId = ElementId.InvalidElementId;

        /// <summary>Adds the new element to the document, which gives it its id.</summary>
        internal Element(Document document, BuiltInCategory category, string name = "")
        {
            Document = document;
            CategoryKey = category;
            this.name = name;
            AddComputed(BuiltInParameter.ELEM_CATEGORY_PARAM, StorageType.ElementId, () => Category?.Id ?? ElementId.InvalidElementId);
            document.AddElement(this);
        }

        public Document Document { get; }
        public ElementId Id { get; internal set; }
        public string UniqueId => $"stand-in-{Id.Value}";
        public bool IsValidObject => Document.Contains(this);
        public Category Category => CustomCategory ?? Document.Settings.Categories.Get(CategoryKey);
        internal Category CustomCategory;
        internal bool IsOfCategory(BuiltInCategory category) => Category is Category c ? c.Id.Value == (long)category : category == BuiltInCategory.INVALID;

        public virtual string Name
        {
            get => name;
            set { Track(name, v => name = v); name = value; }
        }

        public virtual Location Location => null;

        public ElementId LevelId
        {
            get => levelId;
            set { Track(levelId, v => levelId = v); levelId = value; }
        }

        public ElementId GetTypeId() => TypeId;

        /// <summary>
        /// This stub accepts any id without checking it, unlike Revit, which throws when the id is
        /// not a type that suits the element.
        /// </summary>
        public ElementId ChangeTypeId(ElementId typeId)
        {
            Track(TypeId, v => TypeId = v);
            TypeId = typeId;
            return Id;
        }

        /// <summary>Records how to undo a change, for the transaction that is open.</summary>
        internal void Track<T>(T oldValue, System.Action<T> restore) => Document.Record(() => restore(oldValue));

        // ---- parameters ----

        /// <summary>A parameter that keeps its own value.</summary>
        internal Parameter AddParameter(BuiltInParameter id, StorageType storage, object value)
        {
            object held = value;
            return AddComputed(id, storage, () => held, v => { Track(held, o => held = o); held = v; });
        }

        /// <summary>A parameter read (and, with a setter, written) through the element's state; read-only without a setter.</summary>
        internal Parameter AddComputed(BuiltInParameter id, StorageType storage, System.Func<object> get, System.Action<object> set = null)
        {
            var p = new Parameter(this, new Definition(id.ToString(), ParameterTable.DataType(id)), storage, get, set);
            builtIn[id] = p;
            return p;
        }

        /// <summary>Host side (examples and tests): adds a parameter found by its name, as a project or shared parameter.</summary>
        public Parameter AddNamedParameter(string parameterName, StorageType storage, ForgeTypeId dataType, object value)
        {
            object held = value;
            var p = new Parameter(this, new Definition(parameterName, dataType), storage, () => held, v => { Track(held, o => held = o); held = v; });
            named.Add(p);
            return p;
        }

        private readonly List<Parameter> named = new List<Parameter>();

        public Parameter get_Parameter(BuiltInParameter parameterId) => builtIn.TryGetValue(parameterId, out Parameter p) ? p : null;
        public Parameter LookupParameter(string name) => Parameters.Cast<Parameter>().FirstOrDefault(p => p.Definition.Name == name);
        public ParameterSet Parameters => new ParameterSet(builtIn.Values.Concat(named));

        // ---- geometry ----

        /// <summary>The element's geometry in model coordinates (none by default).</summary>
        internal virtual IEnumerable<GeometryObject> BuildGeometry() => Enumerable.Empty<GeometryObject>();

        /// <summary>
        /// The options are ignored in this stub, so the same geometry comes back whatever the
        /// detail level, view or IncludeNonVisibleObjects setting, unlike Revit, where these
        /// options change which geometry is returned.
        /// </summary>
        public GeometryElement get_Geometry(Options options)
        {
            var objects = BuildGeometry().ToList();
            if (objects.Count == 0) return null;
            NumberFaces(objects);
            return new GeometryElement(objects);
        }

        /// <summary>Gives every face a reference to this element, numbered in the order of the geometry.</summary>
        private void NumberFaces(IEnumerable<GeometryObject> objects)
        {
            int index = 0;
            foreach (GeometryObject o in objects)
            {
                var solids = o is Solid s ? new[] { s } : o is GeometryInstance gi ? gi.GetSymbolSolids() : Enumerable.Empty<Solid>();
                foreach (Solid si in solids)
                    foreach (Face f in si.FaceList) f.Reference = new Reference(this, index++);
            }
        }

        /// <summary>All faces of the element in model coordinates, in the order of their references.</summary>
        internal List<Face> ModelFaces()
        {
            var faces = new List<Face>();
            GeometryElement g = get_Geometry(new Options());
            if (g is null) return faces;
            foreach (GeometryObject o in g)
            {
                if (o is Solid s) faces.AddRange(s.FaceList);
                else if (o is GeometryInstance gi)
                    foreach (Solid si in gi.GetInstanceSolids()) faces.AddRange(si.FaceList);
            }
            for (int i = 0; i < faces.Count; i++) faces[i].Reference = new Reference(this, i);
            return faces;
        }

        internal List<Solid> ModelSolids()
        {
            var solids = new List<Solid>();
            GeometryElement g = get_Geometry(new Options());
            if (g is null) return solids;
            foreach (GeometryObject o in g)
            {
                if (o is Solid s) solids.Add(s);
                else if (o is GeometryInstance gi) solids.AddRange(gi.GetInstanceSolids());
            }
            return solids;
        }

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference is null || reference.FaceIndex < 0) return null;
            List<Face> faces = ModelFaces();
            return reference.FaceIndex < faces.Count ? faces[reference.FaceIndex] : null;
        }

        /// <summary>The box of the element's geometry, or of its location when it has none.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            var points = ModelSolids().SelectMany(s => s.Vertices()).ToList();
            if (points.Count == 0)
            {
                if (Location is LocationPoint lp) points.Add(lp.Point);
                else if (Location is LocationCurve lc && lc.Curve is not null) points.AddRange(lc.Curve.Tessellate());
            }
            return BoundingBoxXYZ.Of(points);
        }

        /// <summary>Moves the element's location (point or curve).</summary>
        internal virtual void MoveBy(XYZ translation)
        {
            if (Location is LocationPoint lp) lp.Point = lp.Point.Add(translation);
            else if (Location is LocationCurve lc) lc.Curve = lc.Curve.CreateTransformed(Transform.CreateTranslation(translation));
            else throw new System.ArgumentException("The stand-in cannot move this element.");
        }

        /// <summary>A copy of the element in the same place (the stand-in copies walls).</summary>
        internal virtual Element CopyInPlace() => throw new System.ArgumentException("The stand-in cannot copy this element.");

        /// <summary>True when deleting <paramref name="other"/> deletes this element too.</summary>
        internal virtual bool DependsOn(Element other) => false;

        public bool IsHidden(View view) => view is not null && view.HidesElement(this);
    }

    public class ElementType : Element
    {
        internal ElementType(Document document, BuiltInCategory category, string name, string familyName) : base(document, category, name)
        {
            FamilyName = familyName;
        }

        public string FamilyName { get; }

        /// <summary>A copy of this type under a new name.</summary>
        public ElementType Duplicate(string name)
        {
            if (Document.ElementsOf<ElementType>().Any(t => t.GetType() == GetType() && t.Name == name))
                throw new System.ArgumentException("The name is already in use.");
            return CopyAs(name);
        }

        /// <summary>The stand-in duplicates wall types.</summary>
        internal virtual ElementType CopyAs(string name) => throw new System.ArgumentException("The stand-in cannot duplicate this type.");
    }

    public abstract class Location { }

    public class LocationPoint : Location
    {
        private readonly Element owner;
        private XYZ point;
        internal LocationPoint(Element owner, XYZ point) { this.owner = owner; this.point = point; }

        public XYZ Point
        {
            get => point;
            set { owner.Track(point, v => point = v); point = value; }
        }
    }

    public class ElementArray : IEnumerable
    {
        internal readonly List<Element> Items = new List<Element>();
        public ElementArray() { }
        public void Append(Element element) => Items.Add(element);
        public int Size => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }
}

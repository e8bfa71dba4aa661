// Stand-in for the Revit API, written for this project: model and detail lines, sketch and reference planes, dimensions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CurveElement : Element
    {
        private readonly LocationCurve location;

        internal CurveElement(Document document, BuiltInCategory category, Curve curve, SketchPlane sketchPlane, ElementId levelId)
            : base(document, category)
        {
            location = new LocationCurve(this, curve.Clone());
            SketchPlane = sketchPlane;
            LevelId = levelId ?? ElementId.InvalidElementId;
            AddComputed(BuiltInParameter.CURVE_ELEM_LENGTH, StorageType.Double, () => location.Curve.Length);
        }

        public override Location Location => location;
        public Curve GeometryCurve => location.Curve;
        internal SketchPlane SketchPlane { get; }

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            yield return location.Curve.Clone();
        }
    }

    public class ModelCurve : CurveElement
    {
        internal ModelCurve(Document document, BuiltInCategory category, Curve curve, SketchPlane sketchPlane, ElementId levelId)
            : base(document, category, curve, sketchPlane, levelId) { }
    }

    /// <summary>A line drawn in one view only.</summary>
    public class DetailCurve : CurveElement
    {
        internal DetailCurve(Document document, Curve curve, View view) : base(document, BuiltInCategory.OST_Lines, curve, view?.SketchPlane, view?.GenLevel?.Id)
        {
            OwnerView = view;
        }

        internal View OwnerView { get; }
    }

    public class ModelCurveArray : IEnumerable
    {
        internal readonly List<ModelCurve> Items = new List<ModelCurve>();
        public int Size => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class DetailCurveArray : IEnumerable
    {
        internal readonly List<DetailCurve> Items = new List<DetailCurve>();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class SketchPlane : Element
    {
        private SketchPlane(Document document, Plane plane) : base(document, BuiltInCategory.INVALID, "")
        {
            Plane = plane;
            // A sketch plane on a level's height is named after the level.
            Name = document.ElementsOf<Level>().FirstOrDefault(l => System.Math.Abs(plane.Normal.Z) > 0.9999999 && System.Math.Abs(l.Elevation - plane.Origin.Z) < 1e-9)?.Name ?? "";
        }

        public static SketchPlane Create(Document document, Plane plane) => new SketchPlane(document, plane);
        internal Plane Plane { get; }
    }

    /// <summary>A plane through a line (bubble end to free end), standing along the cut vector.</summary>
    public class ReferencePlane : Element
    {
        internal ReferencePlane(Document document, XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View view) : base(document, BuiltInCategory.INVALID, "")
        {
            BubbleEnd = bubbleEnd; FreeEnd = freeEnd; CutVector = cutVec;
        }

        internal XYZ BubbleEnd { get; private set; }
        internal XYZ FreeEnd { get; private set; }
        internal XYZ CutVector { get; }

        internal override void MoveBy(XYZ translation)
        {
            Track((BubbleEnd, FreeEnd), v => (BubbleEnd, FreeEnd) = v);
            BubbleEnd = BubbleEnd.Add(translation);
            FreeEnd = FreeEnd.Add(translation);
            // The patterns aligned to this plane follow it across their lines.
            XYZ across = FreeEnd.Subtract(BubbleEnd).CrossProduct(CutVector).Normalize();
            foreach (Dimension d in Document.ElementsOf<Dimension>())
            {
                var refs = Enumerable.Range(0, d.References.Size).Select(i => d.References[i]).ToList();
                if (refs.Any(r => r.ElementId == Id))
                    foreach (Reference hatch in refs.Where(r => r.HatchGrid >= 0))
                        Hatches.Shift(Document.GetElement(hatch.ElementId), hatch.FaceIndex, across.Multiply(translation.DotProduct(across)));
            }
        }
    }

    /// <summary>A dimension along a line over references; its value is the span of the referenced points along the
    /// line (null when the references carry no point: the host would measure the referenced geometry). Between two
    /// parallel lines (hatch lines) it runs across them, from the first, starting by the given line's start.</summary>
    public class Dimension : Element
    {
        private Line line;
        private readonly bool acrossLines;

        internal Dimension(Document document, View view, Line line, ReferenceArray references) : base(document, BuiltInCategory.INVALID, "")
        {
            this.line = line;
            References = references;
            if (references.Size == 2 && references[0].LineDirection is XYZ d && references[1].LineDirection is not null)
            {
                XYZ p0 = references[0].GlobalPoint, gap = references[1].GlobalPoint.Subtract(p0);
                XYZ across = gap.Subtract(d.Multiply(gap.DotProduct(d)));
                XYZ start = p0.Add(d.Multiply(line.GetEndPoint(0).Subtract(p0).DotProduct(d)));
                this.line = Line.CreateBound(start, start.Add(across));
                acrossLines = true;
            }
        }

        public ReferenceArray References { get; }
        public Curve Curve => line;
        public XYZ Origin => line.Evaluate(0.5, true);

        public double? Value
        {
            get
            {
                var points = Enumerable.Range(0, References.Size).Select(i => References[i].GlobalPoint).Where(p => p is not null).ToList();
                if (points.Count < 2) return null;
                var ts = points.Select(p => p.Subtract(line.Origin).DotProduct(line.Direction)).ToList();
                return ts.Max() - ts.Min();
            }
        }

        internal override void MoveBy(XYZ translation)
        {
            // Across lines it stays on its references.
            if (acrossLines) translation = translation.Subtract(line.Direction.Multiply(translation.DotProduct(line.Direction)));
            Track(line, v => line = v);
            line = (Line)line.CreateTransformed(Transform.CreateTranslation(translation));
        }
    }
}

// Stand-in for the Revit API, written for this project: parts made from hosts' layers, divided by planes and merged.
// A part's solid is its layer's slab of the host's solid; a divided part keeps existing as the parent of its pieces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Part : Element
    {
        private Solid solid;
        private bool excluded;
        private readonly List<ElementId> sources;

        internal Part(Document document, IEnumerable<ElementId> sources, Solid solid, ElementId materialId) : base(document, BuiltInCategory.OST_Parts, "Part")
        {
            this.sources = sources.ToList();
            this.solid = solid;
            AddParameter(BuiltInParameter.DPART_MATERIAL_BY_ORIGINAL, StorageType.Integer, 1);
            ElementId own = materialId ?? ElementId.InvalidElementId;
            AddComputed(BuiltInParameter.DPART_MATERIAL_ID_PARAM, StorageType.ElementId, () => own, v => { Track(own, o => own = o); own = (ElementId)v ?? ElementId.InvalidElementId; });
            AddComputed(BuiltInParameter.MATERIAL_ID_PARAM, StorageType.ElementId, () => GetMaterialId());
            AddComputed(BuiltInParameter.MATERIAL_NAME, StorageType.String, () => Material?.Name);
            // A part's finish is its own material.
            AddComputed(BuiltInParameter.HOST_FINISH_EXT_PARAM, StorageType.ElementId, () => GetMaterialId());
            AddComputed(BuiltInParameter.HOST_HEIGHT_PARAM, StorageType.Double, () => solid.GetBoundingBox() is BoundingBoxXYZ b ? b.Max.Z - b.Min.Z : 0.0);
        }

        public ICollection<LinkElementId> GetSourceElementIds() => sources.Select(id => new LinkElementId(id)).ToList();
        public ElementId GetMaterialId() => get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsElementId();
        public Material Material => Document.GetElement(GetMaterialId()) as Material;

        public bool Excluded
        {
            get => excluded;
            set { Track(excluded, v => excluded = v); excluded = value; }
        }

        internal bool IsParent => Document.ElementsOf<Part>().Any(p => p.sources.Contains(Id));

        internal override IEnumerable<GeometryObject> BuildGeometry()
        {
            if (!excluded && !IsParent) yield return solid.Transformed(Transform.Identity);
        }

        internal Solid Shape => solid;
        internal override bool DependsOn(Element other) => sources.Contains(other.Id);

        /// <summary>Any face of this part can be offset.</summary>
        public bool CanOffsetFace(Face face) => face is PlanarFace && face.Reference?.ElementId == Id;

        /// <summary>Moves the face along its normal; its vertices move in the neighbouring faces too (exact for faces
        /// that meet at right angles, as the slabs of walls and floors do).</summary>
        public void SetFaceOffset(Face face, double offset)
        {
            if (!CanOffsetFace(face)) throw new ArgumentException("The face cannot be offset.");
            var pf = (PlanarFace)face;
            // The face given may come from any copy of the geometry: its vertices are what count.
            XYZ shift = pf.FaceNormal.Multiply(offset);
            var moved = pf.Loops.SelectMany(l => l).ToList();
            XYZ Move(XYZ p) => moved.Any(m => m.IsAlmostEqualTo(p, Curve.VertexTolerance)) ? p.Add(shift) : p;
            Track(solid, v => solid = v);
            solid = new Solid(solid.FaceList.Select(f => new PlanarFace(f.Loops.Select(l => l.Select(Move).ToList()).ToList(), f.FaceNormal) { MaterialElementId = f.MaterialElementId }));
        }
    }

    /// <summary>The element that keeps how parts were made.</summary>
    public class PartMaker : Element
    {
        internal PartMaker(Document document) : base(document, BuiltInCategory.INVALID, "Part Maker") { }
    }

    public static class PartUtils
    {
        /// <summary>One part per layer of each host: across the width of walls, through the thickness of floors and
        /// ceilings; one part holding the whole solid for other elements.</summary>
        public static void CreateParts(Document document, ICollection<ElementId> hostIds)
        {
            foreach (ElementId id in hostIds)
            {
                Element host = document.GetElement(id) ?? throw new ArgumentException("The id is not an element.");
                if (GetAssociatedParts(document, id, false, false).Count > 0) throw new ArgumentException("The element already has parts.");
                foreach (var (solid, material) in LayerSlabs(host)) new Part(document, new[] { id }, solid, material);
            }
        }

        private static IEnumerable<(Solid, ElementId)> LayerSlabs(Element host)
        {
            CompoundStructure cs = (host.Document.GetElement(host.GetTypeId()) as HostObjAttributes)?.GetCompoundStructure();
            List<Solid> whole = host.ModelSolids();
            if (cs is null || whole.Count != 1 || (host is not Wall && host is not CeilingAndFloor))
            {
                foreach (Solid s in whole) yield return (s, ElementId.InvalidElementId);
                yield break;
            }
            Solid body = whole[0];
            // Layers run from the exterior (walls) or the top (floors and ceilings); each slab lies between two planes.
            XYZ inward;
            XYZ start;
            if (host is Wall wall)
            {
                Curve centre = wall.CenterCurve();
                XYZ mid = centre.Evaluate(0.5, true);
                XYZ exterior = wall.ExteriorNormalAt(((LocationCurve)wall.Location).Curve.ClampedParameter(mid));
                if (centre is not Line) { foreach (Solid s in whole) yield return (s, ElementId.InvalidElementId); yield break; }
                inward = exterior.Negate();
                start = mid.Add(exterior.Multiply(cs.Width / 2));
            }
            else
            {
                inward = XYZ.BasisZ.Negate();
                start = new XYZ(0, 0, body.GetBoundingBox().Max.Z);
            }
            double at = 0;
            foreach (CompoundStructureLayer layer in cs.GetLayers())
            {
                Solid slab = body.Clip(Plane.CreateByNormalAndOrigin(inward, start.Add(inward.Multiply(at))));
                slab = slab?.Clip(Plane.CreateByNormalAndOrigin(inward.Negate(), start.Add(inward.Multiply(at + layer.Width))));
                at += layer.Width;
                if (slab is not null) yield return (slab, layer.MaterialId);
            }
        }

        public static ICollection<ElementId> GetAssociatedParts(Document document, ElementId elementId, bool includePartsWithAssociatedParts, bool includeAllChildren)
        {
            var found = new List<ElementId>();
            var level = new List<ElementId> { elementId };
            while (level.Count > 0)
            {
                var children = document.ElementsOf<Part>().Where(p => p.GetSourceElementIds().Any(s => level.Contains(s.HostElementId))).ToList();
                found.AddRange(children.Where(p => includePartsWithAssociatedParts || !p.IsParent).Select(p => p.Id));
                if (!includeAllChildren) break;
                level = children.Select(p => p.Id).ToList();
            }
            return found;
        }

        public static bool ArePartsValidForDivide(Document document, ICollection<ElementId> partIds) =>
            partIds.Count > 0 && partIds.All(id => document.GetElement(id) is Part p && !p.IsParent && !p.Excluded);

        /// <summary>Each part is cut by the upright plane through each line (arcs by their chord) of the sketch plane;
        /// the pieces become new parts whose source is the divided part.</summary>
        public static PartMaker DivideParts(Document document, ICollection<ElementId> elementIdsToDivide, ICollection<ElementId> intersectingReferenceIds, IList<Curve> curveArray, ElementId sketchPlaneId)
        {
            if (!ArePartsValidForDivide(document, elementIdsToDivide)) throw new ArgumentException("The parts cannot be divided.");
            XYZ normal = (document.GetElement(sketchPlaneId) as SketchPlane)?.Plane.Normal ?? XYZ.BasisZ;
            foreach (Part part in elementIdsToDivide.Select(id => (Part)document.GetElement(id)))
            {
                var pieces = new List<Solid> { part.Shape };
                foreach (Curve c in curveArray)
                {
                    XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
                    XYZ across = b.Subtract(a).CrossProduct(normal).Normalize();
                    if (across.IsAlmostEqualTo(XYZ.Zero)) continue;
                    pieces = pieces.SelectMany(s => new[] { s.Clip(Plane.CreateByNormalAndOrigin(across, a)), s.Clip(Plane.CreateByNormalAndOrigin(across.Negate(), a)) })
                        .Where(s => s is not null).ToList();
                }
                if (pieces.Count < 2) continue;
                foreach (Solid s in pieces) new Part(document, new[] { part.Id }, s, part.GetMaterialId());
            }
            return new PartMaker(document);
        }

        /// <summary>Parts of the same material whose boxes meet, grouped.</summary>
        public static IList<ICollection<ElementId>> FindMergeableClusters(Document document, ICollection<ElementId> partIds)
        {
            var parts = partIds.Select(id => document.GetElement(id) as Part).Where(p => p is not null).ToList();
            var clusters = new List<ICollection<ElementId>>();
            var left = parts.ToList();
            while (left.Count > 0)
            {
                var cluster = new List<Part> { left[0] };
                left.RemoveAt(0);
                for (int i = 0; i < cluster.Count; i++)
                {
                    var joined = left.Where(p => p.GetMaterialId() == cluster[i].GetMaterialId() && JoinTable.Touch(p, cluster[i])).ToList();
                    cluster.AddRange(joined);
                    left.RemoveAll(joined.Contains);
                }
                if (cluster.Count > 1) clusters.Add(cluster.Select(p => p.Id).ToList());
            }
            return clusters;
        }

        public static bool ArePartsValidForMerge(Document document, ICollection<ElementId> partIds) =>
            partIds.Count > 1 && FindMergeableClusters(document, partIds) is var c && c.Count == 1 && c[0].Count == partIds.Count;

        /// <summary>One part holding the solids of all (a plain union), whose sources are the merged parts.</summary>
        public static PartMaker CreateMergedPart(Document document, ICollection<ElementId> partIds)
        {
            if (!ArePartsValidForMerge(document, partIds)) throw new ArgumentException("The parts cannot be merged.");
            var parts = partIds.Select(id => (Part)document.GetElement(id)).ToList();
            Solid union = parts.Select(p => p.Shape).Aggregate((a, b) => BooleanOperationsUtils.ExecuteBooleanOperation(a, b, BooleanOperationsType.Union));
            new Part(document, partIds, union, parts[0].GetMaterialId());
            return new PartMaker(document);
        }
    }
}

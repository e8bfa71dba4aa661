// Stand-in for the Revit API, written for this project: the document's factory for new elements.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class ItemFactoryBase
    {
        internal readonly DB.Document Owner;
        internal ItemFactoryBase(DB.Document owner) { Owner = owner; }

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve) => new DetailCurve(Owner, geometryCurve, view);

        public DetailCurveArray NewDetailCurveArray(View view, CurveArray geometryCurveArray)
        {
            var result = new DetailCurveArray();
            foreach (Curve c in geometryCurveArray) result.Items.Add(NewDetailCurve(view, c));
            return result;
        }

        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane) =>
            new ModelCurve(Owner, BuiltInCategory.OST_Lines, geometryCurve, sketchPlane, LevelAt(sketchPlane));

        internal ElementId LevelAt(SketchPlane sketchPlane) =>
            Owner.ElementsOf<Level>().FirstOrDefault(l => sketchPlane is not null && sketchPlane.Name == l.Name)?.Id ?? ElementId.InvalidElementId;

        /// <summary>The symbol must be active.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
        {
            if (!symbol.IsActive) throw new ArgumentException("The symbol is not active.");
            // The structural type is ignored in this stub, whereas Revit uses it to create the
            // instance as a structural element, such as a beam, column or brace, when it is not
            // NonStructural.
            return new FamilyInstance(Owner, location, symbol, host, level);
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            NewFamilyInstance(location, symbol, null, null, structuralType);

        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView) =>
            new ReferencePlane(Owner, bubbleEnd, freeEnd, cutVec, pView);

        public Dimension NewDimension(View view, Line line, ReferenceArray references) => new Dimension(Owner, view, line, references);

        /// <summary>An alignment: a dimension locking the two references together.</summary>
        public Dimension NewAlignment(View view, Reference reference1, Reference reference2)
        {
            var references = new ReferenceArray();
            references.Append(reference1);
            references.Append(reference2);
            XYZ a = reference1.GlobalPoint ?? XYZ.Zero;
            return new Dimension(Owner, view, Line.CreateBound(a, a.Add(XYZ.BasisX)), references);
        }
    }

    public class Document : ItemFactoryBase
    {
        internal Document(DB.Document owner) : base(owner) { }

        /// <summary>A room filling the circuit (a given room is placed there instead of a new one).</summary>
        public Room NewRoom(Room room, PlanCircuit circuit)
        {
            room ??= new Room(Owner, circuit.Level, "Room");
            room.Place(circuit);
            return room;
        }

        public ModelCurveArray NewRoomBoundaryLines(SketchPlane sketchPlane, CurveArray curves, View view)
        {
            var result = new ModelCurveArray();
            ElementId level = view?.GenLevel?.Id ?? LevelAt(sketchPlane);
            foreach (Curve c in curves) result.Items.Add(new ModelCurve(Owner, BuiltInCategory.OST_RoomSeparationLines, c, sketchPlane, level));
            return result;
        }
    }
}

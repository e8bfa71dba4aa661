/*
 * Bundles an index with a Revit Reference, a point and a direction as public fields, all set by
 * the constructor.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Document = Autodesk.Revit.DB.Document;

namespace MelriZa.Model.Data
{
    internal class HatchLineGroup
    {
        /// <summary>
        /// Only Index is readonly; the reference, point and direction can be reassigned after
        /// construction.
        /// </summary>
        public readonly int Index;
        public Reference Reference;
        public XYZ Point;
        public XYZ Direction;

        public HatchLineGroup(int index, Reference reference, XYZ point, XYZ direction)
        {
            Index = index;
            Reference = reference;
            Point = point;
            Direction = direction;
        }
    }
}

/*
 * Pairs a repetition count, set once by the constructor, with a list of curves that starts empty.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Model
{
    internal class CurveRepetition
    {
        public List<Curve> RepeatedCurves { get; set; }
        public int SuperSetRepetitions { get; set; }

        public CurveRepetition(int repetitions)
        {
            RepeatedCurves = [];
            SuperSetRepetitions = repetitions;
        }
    }
}

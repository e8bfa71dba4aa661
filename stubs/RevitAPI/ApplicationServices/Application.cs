// Stand-in for the Revit API, written for this project: the host application's settings that callers read.
namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        /// <summary>Shortest curve the host accepts, in feet.</summary>
        internal const double ShortCurveToleranceValue = 0.00256;

        public double ShortCurveTolerance => ShortCurveToleranceValue;

        /// <summary>The host's release year.</summary>
        public string VersionNumber => "2026";
    }
}

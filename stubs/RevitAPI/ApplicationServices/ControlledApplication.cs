// Stand-in for the Revit API, written for this project: the host application as the add-in sees it at start-up.
namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        internal ControlledApplication() { }

        /// <summary>The host's release year, the same as Application's.</summary>
        public string VersionNumber => new Application().VersionNumber;
    }
}

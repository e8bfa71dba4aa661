// Stand-in for the Revit API, written for this project: namespaces that callers name in a using but use nothing from.
// C# needs a namespace to hold a type before it can be named in a using, so each holds one small internal placeholder.
namespace Autodesk.Revit.DB.Mechanical
{
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    internal static class NamespacePlaceholder { }
}

/*
 * Extends IApp with getters for the Revit UI document, document, active view and a 3D view.
 */
using Autodesk.Revit.DB;
using UIDocument = Autodesk.Revit.UI.UIDocument;

namespace MelriZa.Abstractions.Interfaces.Application;

public interface IRevitApp : IApp
{
    UIDocument GetUIDocument();

    Document GetDocument();
    
    View GetActiveView();
    
    View3D Get3DView();
}

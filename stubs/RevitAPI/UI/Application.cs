// Stand-in for the Revit API, written for this project: the user interface side of the host over one document.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        /// <summary>Host side (examples and tests): the host's interface over an open model. External events run
        /// with the last one made.</summary>
        public UIApplication(Document document)
        {
            ActiveUIDocument = new UIDocument(document);
            Current = this;
        }

        internal static UIApplication Current { get; private set; }

        public UIDocument ActiveUIDocument { get; }

        public ApplicationServices.Application Application => ActiveUIDocument.Document.Application;

        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Registered(id);
    }

    public class UIDocument
    {
        /// <summary>Host side (examples and tests): the interface over a model.</summary>
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }

        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.ActiveView = value;
        }

        /// <summary>Host side: the ids the user was last shown (zoomed to).</summary>
        public ICollection<ElementId> ShownElementIds { get; private set; } = new List<ElementId>();

        public void ShowElements(ICollection<ElementId> elementIds) => ShownElementIds = new List<ElementId>(elementIds);
    }

    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Denied }

    /// <summary>Raise runs the handler at once with the host's UIApplication (the host would run it when idle).</summary>
    public class ExternalEvent
    {
        private readonly IExternalEventHandler handler;
        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        public ExternalEventRequest Raise()
        {
            if (UIApplication.Current is null) return ExternalEventRequest.Denied;
            handler.Execute(UIApplication.Current);
            return ExternalEventRequest.Accepted;
        }
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public class ElementSet
    {
        internal readonly List<Element> Items = new List<Element>();
        internal ElementSet() { }
    }
}

namespace Autodesk.Revit.UI.Events
{
    /// <summary>Placeholder so that the namespace exists: callers name it in a using but use nothing from it.</summary>
    internal static class NamespacePlaceholder { }
}

// Stand-in for the Revit API, written for this project: dockable panes registered with the host, shown or hidden.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public class DockablePaneId
    {
        public DockablePaneId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is DockablePaneId other && other.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static DockablePaneId ProjectBrowser { get; } = new DockablePaneId(new Guid("7a6c1e4b-0c9f-4a3e-9b61-3f6a0f3d5b01"));
        }
    }

    public enum DockPosition { Tabbed }

    public class DockablePaneState
    {
        public DockablePaneState() { }
        public DockPosition DockPosition { get; set; }
        public DockablePaneId TabBehind { get; set; }
        public int MinimumWidth { get; set; }
        public int MinimumHeight { get; set; }
    }

    public class DockablePaneProviderData
    {
        internal DockablePaneProviderData() { }
        /// <summary>The pane's content (a WPF element in the host).</summary>
        public object FrameworkElement { get; set; }
        public bool VisibleByDefault { get; set; }
        public DockablePaneState InitialState { get; set; }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePane
    {
        private static readonly Dictionary<DockablePaneId, DockablePane> registered = new Dictionary<DockablePaneId, DockablePane>();
        private bool shown;

        private DockablePane(DockablePaneId id, string title, DockablePaneProviderData data)
        {
            Id = id; Title = title; Data = data; shown = data.VisibleByDefault;
        }

        internal static void Register(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (registered.ContainsKey(id)) throw new ArgumentException("A pane with this id is already registered.");
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            registered[id] = new DockablePane(id, title, data);
        }

        internal static DockablePane Registered(DockablePaneId id) =>
            id is not null && registered.TryGetValue(id, out DockablePane pane) ? pane : throw new ArgumentException("No pane is registered with this id.");

        public static bool PaneIsRegistered(DockablePaneId id) => id is not null && registered.ContainsKey(id);

        public DockablePaneId Id { get; }
        internal string Title { get; }
        /// <summary>Host side: what the provider set up (content, initial state).</summary>
        public DockablePaneProviderData Data { get; }

        public bool IsShown() => shown;
        /// <summary>
        /// Show and Hide only flip the flag that IsShown reads in this stub, whereas Revit shows or
        /// hides the pane in its window.
        /// </summary>
        public void Show() => shown = true;
        public void Hide() => shown = false;
    }
}

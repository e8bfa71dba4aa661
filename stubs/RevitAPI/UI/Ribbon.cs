// Stand-in for the Revit API, written for this project: start-up registration of ribbon buttons and dockable panes.
// The host keeps what is registered, so an example or a test can find a button and run its command.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public class UIControlledApplication
    {
        /// <summary>Host side (examples and tests): the application handed to OnStartup.</summary>
        public UIControlledApplication() { }

        public ApplicationServices.ControlledApplication ControlledApplication { get; } = new ApplicationServices.ControlledApplication();

        /// <summary>Host side: the tabs made, with their panels.</summary>
        public Dictionary<string, List<RibbonPanel>> Tabs { get; } = new Dictionary<string, List<RibbonPanel>>();

        public void CreateRibbonTab(string tabName)
        {
            if (Tabs.ContainsKey(tabName)) throw new ArgumentException("The tab already exists.");
            Tabs[tabName] = new List<RibbonPanel>();
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!Tabs.TryGetValue(tabName, out List<RibbonPanel> panels)) throw new ArgumentException("No tab has this name.");
            var panel = new RibbonPanel(panelName);
            panels.Add(panel);
            return panel;
        }

        /// <summary>Asks the provider for its pane's set-up now, as the host does when the pane is registered.</summary>
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider) =>
            DockablePane.Register(id, title, provider);

        /// <summary>Host side: the push button of that name on any panel, or null.</summary>
        public PushButton FindButton(string name) =>
            Tabs.Values.SelectMany(p => p).SelectMany(p => p.Items).OfType<PushButton>().FirstOrDefault(b => b.Name == name);
    }

    public class RibbonPanel
    {
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }

        /// <summary>Host side: the items on the panel.</summary>
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = itemData is PushButtonData b ? new PushButton(b) : throw new ArgumentException("Unknown item kind.");
            Items.Add(item);
            return item;
        }
    }

    public abstract class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }
        internal string Name { get; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name)
        {
            Text = text; AssemblyName = assemblyName; ClassName = className;
        }

        internal string Text { get; }
        internal string AssemblyName { get; }
        internal string ClassName { get; }
    }

    public abstract class RibbonItem
    {
        internal RibbonItem(string name) { Name = name; }
        public string Name { get; }
    }

    public class PushButton : RibbonItem
    {
        private readonly PushButtonData data;
        internal PushButton(PushButtonData data) : base(data.Name) { this.data = data; }

        /// <summary>Host side: what a click does: makes the button's command class (found by name among the loaded
        /// assemblies) and runs it.</summary>
        public Result Click(UIApplication application, out string message)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name == System.IO.Path.GetFileNameWithoutExtension(data.AssemblyName) || a.Location == data.AssemblyName)
                .Select(a => a.GetType(data.ClassName)).FirstOrDefault(t => t is not null)
                ?? throw new InvalidOperationException($"The command class {data.ClassName} is not loaded.");
            var command = (IExternalCommand)Activator.CreateInstance(type);
            message = "";
            return command.Execute(new ExternalCommandData(application), ref message, new ElementSet());
        }
    }
}

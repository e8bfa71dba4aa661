// Test helpers: a small model on the Revit stand-in, and the add-in's app class over it with a state manager
// that holds its data in memory (the add-in's own one needs WPF, which tests cannot load).
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelriZa;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Enums;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Model.Dtos.IO;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Services;
using MelriZa.Services.Lists;
using MelriZa.Storage;

namespace MelriZa.Tests;

public sealed class TestStateManager : IAppStateManager
{
    public TestStateManager(IApp app) => FeaturesStorage = new FeaturesStorage(app);

    public FeaturesStorage FeaturesStorage { get; set; }
    public Definitions Definitions { get; set; } = new Definitions();
    public AuthPersistedData AuthPersistedData { get; set; } = new AuthPersistedData();
    public bool IsMainWindowOpen { get; set; }
    public IMainWindow MainWindow { get; set; }
    public IMainPage MainPage { get; set; }
    public bool MustRefresh { get; set; }
    public bool IsInRequest { get; set; }
    public int FocusRequests { get; private set; }

    public void ExtractAuthPersistedData() { }
    public object GetAppResources() => null;
    public string GetThemePath(Theme theme) => null;
    public void StartApplicationResources(IView initialControl) { }
    public void UpdateApplicationResourcesByHost() { }
    public void ApplyTheme(Theme theme) { }
    public IOObject<string> SaveAuthPersistedDataToFile() => null;
    public IOObject<string> SaveDefinitionsToFile() => null;
    public void EnableBusyStatus() { }
    public void DisableBusyStatus() { }
    public void DisableMainContainer() { }
    public void EnableMainContainer() { }
    public void FocusOnHostViewport(string overlayMessage = null) => FocusRequests++;
    public void RestoreMainContainerFocus() { }
    public void MaximizeMainWindow() { }
    public void CloseMainContainer(bool promptForConfirmation = false) { }
}

/// <summary>A model with a level, its plan view as the active view, a 3D view and a basic wall type.</summary>
public sealed class TestModel
{
    public TestModel(string dataFolder = null)
    {
        Document = new Document();
        using (var transaction = new Transaction(Document, "Model"))
        {
            transaction.Start();
            Level = new Level(Document, "Level 1", 0);
            Document.ActiveView = new View(Document, "Level 1", Level);
            View3D = new View3D(Document, "{3D}");
            WallType = new WallType(Document, "Basic 200", WallKind.Basic, 200 / 304.8);
            transaction.Commit();
        }
        UIApplication = new UIApplication(Document);
        App = new RevitApp(UIApplication, new LocalDataHandler(dataFolder ?? Path.Combine(Path.GetTempPath(), "MelriZa.Tests") + Path.DirectorySeparatorChar), app => new TestStateManager(app));
        App.ViewInitializer = User;
    }

    public Document Document { get; }
    public UIApplication UIApplication { get; }
    public RevitApp App { get; }
    public TestViewInitializer User { get; } = new TestViewInitializer();
    public Level Level { get; private set; }
    public View3D View3D { get; private set; }
    public WallType WallType { get; private set; }

    /// <summary>Walls along the closed polygon of the given points (feet), 3 m high.</summary>
    public List<Wall> AddWalls(params XYZ[] points)
    {
        var walls = new List<Wall>();
        using var transaction = new Transaction(Document, "Walls");
        transaction.Start();
        for (int i = 0; i < points.Length; i++)
            walls.Add(Wall.Create(Document, Line.CreateBound(points[i], points[(i + 1) % points.Length]), WallType.Id, Level.Id, 3000 / 304.8, 0, false, false));
        transaction.Commit();
        return walls;
    }

    /// <summary>Four walls around a 5 m by 4 m rectangle.</summary>
    public List<Wall> AddRectangleOfWalls() =>
        AddWalls(new XYZ(0, 0, 0), new XYZ(5000 / 304.8, 0, 0), new XYZ(5000 / 304.8, 4000 / 304.8, 0), new XYZ(0, 4000 / 304.8, 0));
}

/// <summary>The user's side of the dialogs: each dialog shown is kept, and answered with the response set here.</summary>
public sealed class TestViewInitializer : IViewInitializer
{
    public DialogResponse Response { get; set; } = DialogResponse.Ok;
    public List<CustomDialogData> Dialogs { get; } = new List<CustomDialogData>();

    public T InitializeFeature<T>() where T : class, IMainUserControl => null;
    public T InitializeListingComponent<T, T1>(IListOwnerView listOwnerView) where T : class, IListingComponent where T1 : BimListItem<T1>, IListItem<T1>, new() => null;
    public T InitializeOperationComponent<T, T1>(IListOwnerView listOwnerView) where T : class, IOperationComponent where T1 : BimListItem<T1>, IListItem<T1>, new() => null;
    public T InitializeWindow<T>() where T : class, IWindow => null;
    public T InitializePage<T>() where T : class, IPage => null;
    public IWindow InitializeLoadingWindow(string displayText) => null;

    public ICustomDialog InitializeCustomDialog(CustomDialogData dialogData)
    {
        Dialogs.Add(dialogData);
        return FakeView.Of<ICustomDialog>(("Data", dialogData), ("ShowDialogAndGetResponse", () => Response),
            ("ShowDialog", (Func<bool?>)(() => Response is DialogResponse.Ok or DialogResponse.Yes)));
    }
}

/// <summary>The WPF views the core services are given: each core interface's properties keep what is set on them
/// (or given here, with methods by name), and everything else does nothing.</summary>
public class FakeView : DispatchProxy
{
    private Dictionary<string, object> values = new();

    public static T Of<T>(params (string Name, object Value)[] members) where T : class
    {
        T view = Create<T, FakeView>();
        ((FakeView)(object)view).values = members.ToDictionary(m => m.Name, m => m.Value);
        return view;
    }

    /// <summary>Gives a member of a view made here what it answers from now on (for what refers back to the view).</summary>
    public static void Set(object view, string name, object value) => ((FakeView)view).values[name] = value;

    protected override object Invoke(MethodInfo method, object[] args)
    {
        if (method.Name.StartsWith("set_")) { values[method.Name[4..]] = args[0]; return null; }
        string name = method.Name.StartsWith("get_") ? method.Name[4..] : method.Name;
        if (values.TryGetValue(name, out object value)) return value is Delegate d && !method.Name.StartsWith("get_") ? d.DynamicInvoke(args) : value;
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    /// <summary>A list control at level one with the core's list data and service, as ElementListView makes them.</summary>
    public static IListControl<ElementItem> List(TestModel model)
    {
        model.App.EventDispatcher ??= Of<IDispatcher>();
        var data = new ListControlData<ElementItem>();
        IListControl<ElementItem> list = null;
        // As ListControlBase sets a list up: everything listed checked, and the list empty.
        Action<string, bool> setUp = (message, fireUpdate) => { data.IsListedSelectAll = true; list.Service.EmptyList(fireUpdate); };
        list = Of<IListControl<ElementItem>>(("App", model.App), ("Data", data), ("TreeList", Of<ITreeList>(("Level", ListLevel.One))), ("SetListInitialValues", setUp));
        Set(list, "Service", new ListControlCoreService<ElementItem>(list, model.App.VisualizationService));
        return list;
    }

    /// <summary>A listing component of the feature that owns the list.</summary>
    public static T Component<T>(IListControl<ElementItem> list, object data, params (string, object)[] more) where T : class
    {
        var owner = Of<IMainListOwnerUserControl<ElementItem>>(("ListControl", list), ("GetListControls", (Func<IEnumerable<IListControl>>)(() => new[] { list })));
        return Of<T>(more.Append(("Data", data)).Append(("ListOwner", owner)).ToArray());
    }
}

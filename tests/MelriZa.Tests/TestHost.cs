// Test helpers: a small model on the Revit stand-in, and the add-in's app class over it with a state manager
// that holds its data in memory (the add-in's own one needs WPF, which tests cannot load).
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelriZa;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Events;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Model.Dtos.IO;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Services;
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
        return new TestDialog(this, dialogData);
    }

    private sealed class TestDialog(TestViewInitializer user, CustomDialogData data) : ICustomDialog
    {
        public IApp App => null;
        public CustomDialogData Data => data;
        public DialogResponse ShowDialogAndGetResponse() => user.Response;
        public bool IsActive => false;
        public bool IsBusy { get; set; }
        public bool Topmost { get; set; }
        public bool? ShowDialog() => user.Response is DialogResponse.Ok or DialogResponse.Yes;
        public void Show() { }
        public void Close() { }
        public void Minimize() { }
        public void Maximize() { }
        public void Restore() { }
        public void Disable() { }
        public void Enable() { }
        public void SetWindowStartupLocation(TLWindowStartupLocation location, double top = 0, double left = 0) { }
        public void AdjustMargins(double left, double top, double right, double bottom) { }
        public string Title { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public bool PreventUIEvents { get; set; }
        public IEventEmitter<Event> EventEmitter => null;
        public IEventListener<Event> EventListener => null;
        public void SetResources(IApp app) { }
        public object GetDataContext() => data;
        public void SetDataContext(object newDataContextObj) { }
        public void SetWidthAndHeight(double? width, double? height) { }
        public void SetMinWidthAndMinHeight(double? minWidth, double? minHeight) { }
        public object FindName(string uIElement) => null;
        public void SetFocusOnMainElement() { }
        public void ApplyMenuItemTemplateToDropDownButton(string menuItemTag, string dropDownButtonTag) { }
    }
}

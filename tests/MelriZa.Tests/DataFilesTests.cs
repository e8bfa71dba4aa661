/*
 * Tests writing data out through the program's file dialogs and reading it back: room lists
 * exported to XML and CSV, settings and auth data stored encoded under the program-data folder, a
 * cancelled export, and a file that fails to parse. Each test swaps in a PickedFileDataHandler as
 * the app's LocalDataHandler, so every dialog resolves to one fixed file name inside a temporary
 * folder that is deleted when the test ends. Export and import use the same handler, which is how
 * the import finds the exported file. Results are checked on disk, in the dialogs recorded on
 * model.User and in the values read back.
 */
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.IO;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Resources.Constants;
using MelriZa.Services;
using MelriZa.Utils;
using Xunit;

namespace MelriZa.Tests;

public class DataFilesTests
{
    [Fact]
    public void XpressSettingsAndRoomsAreExportedToAFileAndImportedBack()
    {
        var model = new TestModel();
        // The using declaration disposes the handler at the end of the test, which deletes its
        // folder; the name "rooms" plus the dialog's extension gives the rooms.xml asserted below.
        using var files = new PickedFileDataHandler("rooms");
        model.App.LocalDataHandler = files;
        XpressHarness.AddRooms(model, 2);
        var xpress = new XpressHarness(model);
        xpress.Service.RetrieveRooms(ListInteraction.Override);
        xpress.Service.SetWallFinishMode(WallFinishMode.MultipleWalls);
        xpress.List.ListedItems[1].DoorTypeName = "Door 900";
        // Internal lengths are in feet, so 2800 mm is stored as 2800 / 304.8, about 9.186 ft.
        xpress.Data.WallHeightParam.InternalValue = 2800 / 304.8;

        xpress.Service.ExportData();
        // A second harness over the same model starts with none of the first one's state, so
        // whatever it holds after ImportData came from the file.
        var imported = new XpressHarness(model);
        imported.Service.ImportData();

        Assert.True(File.Exists(Path.Combine(files.Folder, "rooms.xml")));
        // Only the first dialog is checked, and it is the export's success message.
        Assert.Equal(DialogType.Success, model.User.Dialogs[0].DialogType);
        Assert.Equal((WallFinishMode.MultipleWalls, 2800 / 304.8), (imported.Data.WallFinishMode, imported.Data.WallHeightParam.InternalValue));
        // Same room ids in the same order, not merely the same set.
        Assert.Equal(xpress.List.ListedItems.Select(i => i.IdValue), imported.List.ListedItems.Select(i => i.IdValue));
        Assert.Equal("Door 900", imported.List.ListedItems[1].DoorTypeName);
    }

    [Fact]
    public void TheRoomListIsExportedToCsv()
    {
        var model = new TestModel();
        using var files = new PickedFileDataHandler("list");
        model.App.LocalDataHandler = files;
        var rooms = XpressHarness.AddRooms(model, 2);
        var xpress = new XpressHarness(model);
        xpress.Service.RetrieveRooms(ListInteraction.Override);
        xpress.Service.SetWallFinishMode(WallFinishMode.MultipleWalls);

        xpress.Service.ExportToCSV();

        string[] lines = File.ReadAllLines(Path.Combine(files.Folder, "list.csv"));
        // One header row, one row per room and a closing total row: 1 + 2 + 1 = 4.
        Assert.Equal(4, lines.Length);
        Assert.Equal(14, lines[0].Split(';').Length);
        // Each room row starts with the room name and a wall type name; both rows are compared
        // with the first listed item's wall type, so the test expects both rooms to share it.
        Assert.Equal(rooms.Select(r => r.Name + ";" + xpress.List.ListedItems[0].WallTypeName), lines.Skip(1).Take(2).Select(l => string.Join(";", l.Split(';').Take(2))));
        Assert.Equal("TOTAL;2", lines[3]);
        Assert.Equal(DialogType.Success, model.User.Dialogs.Single().DialogType);
    }

    [Fact]
    public void DefinitionsAndAuthDataAreSavedEncodedInTheAppFolderAndReadBack()
    {
        // No file name is needed because no dialog is shown; the handler's folder is the root that
        // the ProgramData paths resolve to, as the path assertion below shows.
        using var files = new PickedFileDataHandler(null);
        // The trailing separator makes Settings a subfolder, giving <folder>/Settings/Definitions
        // plus the TLXml extension.
        string settings = "Settings" + Path.DirectorySeparatorChar;
        var definitions = new Definitions();
        definitions.SetDefaultValues(false);
        definitions.LimitToVisible = true;
        definitions.LastViewSettings = new ViewSettings { WindowWidth = 1000, WindowHeight = 500 };
        var auth = new AuthPersistedData();
        auth.SetDefaultValues();
        auth.UsrNm = "user@example.com";

        var savedDefinitions = files.SerializeFileInFolderStructure(false, definitions, RootFolder.ProgramData, true, settings, "Definitions", true);
        var savedAuth = files.SerializeFileInFolderStructure(false, auth, RootFolder.ProgramData, true, settings, "Auth", true);
        var readDefinitions = files.DeserializeFileFromFolderStructure<Definitions>(false, RootFolder.ProgramData, true, settings, "Definitions", true).Data;
        var readAuth = files.DeserializeFileFromFolderStructure<AuthPersistedData>(false, RootFolder.ProgramData, true, settings, "Auth", true).Data;

        // The save result's Data is the full path it wrote to.
        Assert.Equal(Path.Combine(files.Folder, settings, "Definitions" + FileExtensions.TLXml), savedDefinitions.Data);
        string stored = File.ReadAllText(savedAuth.Data);
        // The stored text does not contain the user name in plain form; only decoding it with
        // CryptUtils.GetOriginalValue and the Xml character sequence brings it back.
        Assert.DoesNotContain("user@example.com", stored);
        Assert.Contains("user@example.com", CryptUtils.GetOriginalValue(stored, CharsToSequence.Xml));
        // ChosenTheme was never set, so LightTwo can only come from SetDefaultValues and survive
        // the round trip.
        Assert.Equal((Theme.LightTwo, true, 1000.0), (readDefinitions.ChosenTheme, readDefinitions.LimitToVisible, readDefinitions.LastViewSettings.WindowWidth));
        Assert.Equal(("user@example.com", ""), (readAuth.UsrNm, readAuth.HwId));
    }

    [Fact]
    public void ACancelledExportWritesNothingAndShowsNothing()
    {
        var model = new TestModel();
        // With a null name every dialog answers as cancelled, so the export has nowhere to write.
        using var files = new PickedFileDataHandler(null);
        model.App.LocalDataHandler = files;
        XpressHarness.AddRooms(model, 2);
        var xpress = new XpressHarness(model);
        xpress.Service.RetrieveRooms(ListInteraction.Override);

        xpress.Service.ExportData();

        // GetFiles looks only at the top folder, where the export would have written.
        Assert.Empty(Directory.GetFiles(files.Folder));
        Assert.Empty(model.User.Dialogs);
    }

    [Fact]
    public void AFileThatCannotBeReadIsReportedAndKept()
    {
        using var files = new PickedFileDataHandler(null);
        string path = Path.Combine(files.Folder, "Definitions" + FileExtensions.Xml);
        // The XML is cut off with its elements left open, so it cannot be parsed.
        File.WriteAllText(path, "<Definitions><LimitToVisible>");

        // Reading by full path skips the dialog and goes straight to the given file.
        var read = files.DeserializeFileByFullPath<Definitions>(path);

        Assert.Equal(OpResult.Failure, read.Result);
        Assert.Null(read.Data);
        // The failed read leaves the file's content as it was.
        Assert.Equal("<Definitions><LimitToVisible>", File.ReadAllText(path));
    }
}

/// <summary>The user's side of the file dialogs: each one is answered with the named file, with the dialog's extension,
/// in a folder of the test's own (removed at the end); with no name set, the user cancels.</summary>
internal sealed class PickedFileDataHandler : LocalDataHandler, IDisposable
{
    /// <summary>
    /// Each handler gets its own folder: a GUID in "N" form (32 hex digits, no hyphens) under the
    /// temp path, with a trailing separator so the base class receives a folder path.
    /// </summary>
    public PickedFileDataHandler(string fileName) : this(Path.Combine(Path.GetTempPath(), "MelriZa.Tests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar, fileName) { }

    /// <summary>
    /// The folder is worked out once in the public constructor and handed to both the base class
    /// and Folder, so the two always agree.
    /// </summary>
    private PickedFileDataHandler(string folder, string fileName) : base(folder)
    {
        Folder = folder;
        FileName = fileName;
        // The folder is created up front so exports can write into it and Dispose has something to
        // delete.
        Directory.CreateDirectory(folder);
    }

    public string Folder { get; }
    /// <summary>
    /// Settable so a test can change the answer between two dialogs.
    /// </summary>
    public string FileName { get; set; }

    public override FileDialogData ShowAndGetResultFromFileDialog(bool isOpenFileDialog, string filter, string initialDirectory)
    {
        // A cancelled dialog returns Result false with empty paths.
        if (FileName == null) return new FileDialogData { Result = false, FileFullPath = "", FileName = "" };
        // The extension is the filter text after its last '*': a filter ending in "*.csv" turns
        // "list" into "list.csv". If there is no '*', LastIndexOf gives -1, the slice starts at 0
        // and the whole filter is appended. Open and save dialogs get the same answer, and
        // initialDirectory is ignored.
        string name = FileName + filter[(filter.LastIndexOf('*') + 1)..];
        return new FileDialogData { Result = true, FileFullPath = Path.Combine(Folder, name), FileName = name };
    }

    /// <summary>
    /// A recursive delete, so subfolders such as Settings go too.
    /// </summary>
    public void Dispose() => Directory.Delete(Folder, true);
}

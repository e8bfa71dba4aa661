// The host's part, played with the Revit stand-in: a model with a level, four walls and a room, the add-in's
// start-up, then a click on the Filter button. With the licence stand-in the command stops at the licence dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using MelriZa.Start;

namespace MelriZa.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The host runs WPF, so the add-in's resources (pack URIs) resolve.
            _ = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };

            var document = new Document();
            using (var transaction = new Transaction(document, "Model"))
            {
                transaction.Start();
                var level = new Level(document, "Level 1", 0);
                document.ActiveView = new View(document, "Level 1", level);
                _ = new View3D(document, "{3D}");
                var wallType = new WallType(document, "Basic 200", WallKind.Basic, 200 / 304.8);

                // A 5 m by 4 m rectangle, counter-clockwise, in feet.
                XYZ[] corners = { new XYZ(0, 0, 0), new XYZ(16.4, 0, 0), new XYZ(16.4, 13.1, 0), new XYZ(0, 13.1, 0) };
                var boundary = new List<BoundarySegment>();
                for (int i = 0; i < corners.Length; i++)
                {
                    Line line = Line.CreateBound(corners[i], corners[(i + 1) % corners.Length]);
                    Wall wall = Wall.Create(document, line, wallType.Id, level.Id, 9.84, 0, false, false);
                    boundary.Add(new BoundarySegment(line, wall.Id));
                }
                new Room(document, level, "Room 1").SetBoundary(new List<IList<BoundarySegment>> { boundary });
                transaction.Commit();
            }

            var controlledApplication = new UIControlledApplication();
            Result startup = new AddInApplication().OnStartup(controlledApplication);
            Console.WriteLine($"Start-up: {startup}; buttons: {string.Join(", ", controlledApplication.Tabs.Values.SelectMany(p => p).SelectMany(p => p.Items).Select(b => b.Name))}");

            Result click = controlledApplication.FindButton("Filter").Click(new UIApplication(document), out string message);
            Console.WriteLine($"Filter: {click} {message}");
        }
    }
}

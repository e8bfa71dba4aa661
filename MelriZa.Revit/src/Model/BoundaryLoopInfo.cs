/*
 * Bundles a list of boundary groups with a level elevation, an optional room upper limit and an
 * optional room solid. Only the group list can be replaced after construction.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace MelriZa.Model
{
    public class BoundaryLoopInfo
    {
        public List<BoundaryGroup> BoundaryGroups { get; set; }
        public double LevelElevation { get; private set; }
        public double? RoomUpperLimit { get; private set; }
        public Solid? RoomSolid { get; private set; }

        public BoundaryLoopInfo(
            List<BoundaryGroup> boundaryGroups,
            double levelElevation,
            double? roomUpperLimit,
            Solid? roomSolid)
        {
            BoundaryGroups = boundaryGroups;
            LevelElevation = levelElevation;
            RoomUpperLimit = roomUpperLimit;
            RoomSolid = roomSolid;
        }
    }
}

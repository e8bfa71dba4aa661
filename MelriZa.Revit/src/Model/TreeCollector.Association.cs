/*
 * Pairs a wall with a list of id values and builds a CrossingWallsInfo for it from the given
 * tolerance, which defaults to 1.4763779527559056.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Model
{
    public class WallAssociation
    {
        public Wall Wall { get; set; }
        public List<long> AssociatedIdValues { get; set; }
        public CrossingWallsInfo CrossingWallsInfo { get; set; }

        public WallAssociation(Wall wall, 
            List<long> associatedIdValues, double tolerance = 1.4763779527559056)
        {
            Wall = wall;
            AssociatedIdValues = associatedIdValues;
            CrossingWallsInfo = new CrossingWallsInfo(wall, tolerance);
        }        
    }
}

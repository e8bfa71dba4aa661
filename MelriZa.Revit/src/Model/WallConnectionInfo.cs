/*
 * Describes one wall at a connection: its location curve, the curve end nearest the given point,
 * and a point a fixed distance inward from that end. SetConnectingWalls must be called before
 * SetOpposingWall. SetOpposingWall picks, among the other walls, the one whose inward point lies
 * farthest from this wall's and records that distance.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Model
{
    public class WallConnectionInfo
    {
        public readonly Wall Wall;
        public readonly LocationCurve LocationCurve;
        public readonly Curve Curve;
        public readonly XYZ EndPoint0;
        public readonly XYZ EndPoint1;
        public readonly XYZ ConnectionPoint;
        public readonly XYZ ExtendedPoint;

        private const double tolerance = 0.32808398950131235;
        public List<WallConnectionInfo> ConnectingWalls { get; private set; }
        public Wall OpposingWall { get; private set; }
        public double GreaterDistance { get; private set; }

        public WallConnectionInfo(Wall wall, XYZ connectionPoint)
        {
            Wall = wall;
            LocationCurve = wall?.Location as LocationCurve;
            Curve = LocationCurve?.Curve;
            EndPoint0 = Curve?.GetEndPoint(0);
            EndPoint1 = Curve?.GetEndPoint(1);
            // The test is strict, so a point equally far from both ends picks EndPoint1.
            ConnectionPoint = connectionPoint.DistanceTo(EndPoint0) <
                connectionPoint.DistanceTo(EndPoint1) ? EndPoint0 : EndPoint1;
            // Normalized evaluation puts ExtendedPoint tolerance units along the curve from the
            // chosen end. For a curve of length 10, that is parameter tolerance / 10 from end 0,
            // or 1 minus that from end 1.
            ExtendedPoint = ConnectionPoint == EndPoint0 ? 
                Curve?.Evaluate(tolerance / Curve.Length, true) : 
                Curve?.Evaluate(1 - (tolerance / Curve.Length), true);
        }
        public void SetConnectingWalls(ICollection<WallConnectionInfo> connectingWalls) { P_SetConnectingWalls(connectingWalls); }
        public void SetOpposingWall() { P_SetOpposingWall(); }
        private void P_SetConnectingWalls(ICollection<WallConnectionInfo> connectingWalls)
        {
            ConnectingWalls = connectingWalls.
                Where(c => c.Wall != Wall).ToList();
        }
        private void P_SetOpposingWall()
        {
            // If ConnectingWalls is unset or empty, OpposingWall stays null and GreaterDistance is
            // 0.
            WallConnectionInfo connectionInfo = ConnectingWalls?.
                OrderByDescending(c => c.ExtendedPoint?.DistanceTo(ExtendedPoint)).FirstOrDefault();

            OpposingWall = connectionInfo?.Wall;
            GreaterDistance = connectionInfo?.ExtendedPoint?.DistanceTo(ExtendedPoint) ?? 0.0;
        }
    }
}

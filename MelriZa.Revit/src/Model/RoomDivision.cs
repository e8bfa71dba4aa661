/*
 * Pairs a wall item with the rooms it divides and, once in the constructor, derives the wall's
 * length, a joined id string and the rooms' summed area. Later changes to DividedRooms do not
 * refresh these values.
 */
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items;

namespace MelriZa.Model
{
    internal class RoomDivision
    {
        internal RoomItem Wall { get; set; }
        internal double Length { get; set; }
        internal List<RoomItem> DividedRooms { get; set; }
        internal string IdComposition { get; set; }
        internal double TotalDividedArea { get; set; }

        /// <summary>
        /// This constructor sets nothing, leaving the derived values at their defaults.
        /// </summary>
        internal RoomDivision() { }
        internal RoomDivision(RoomItem wallItem, List<RoomItem> dividedRooms)
        {
            Wall = wallItem;
            Length = wallItem.InternalLengthValue;
            DividedRooms = dividedRooms; 
            IdComposition = GetIdComposition();
            TotalDividedArea = GetDividedArea();
        }

        private string GetIdComposition()
        {
            string idComposition = string.Empty;

            if (DividedRooms?.Count > 0)
            {
                foreach (RoomItem room in DividedRooms)
                {
                    // Every id is followed by a dash, so ids 12 and 34 give "12-34-". A null or
                    // empty list gives an empty string.
                    idComposition += room.IdValue.ToString();
                    idComposition += "-";
                }
            }

            return idComposition;
        }

        private double GetDividedArea()
        {
            double totalDividedArea = 0;

            if (DividedRooms?.Count > 0)
            {
                foreach (RoomItem room in DividedRooms)
                {
                    totalDividedArea += room.InternalAreaValue;
                }
            }

            return totalDividedArea;
        }
    }
}

/*
 * Lists element categories with None as 0, then gives each plural member except WallType a
 * singular or alternative alias that shares its value.
 */
namespace MelriZa.Enums
{
    public enum ArqerCategory
    {
        None = 0,
        Rooms,
        Walls,
        BasicWalls,
        CurtainWalls,
        StackedWalls,
        Floors,
        Ceilings,
        Roofs,
        Doors,
        Windows,
        Parts,
        WallType,
        Columns,
        StructuralColumns,
        StructuralFramings,
        ModelLines,
        SeparationLines,
        CADImport,
        CADLayer,
        /// <summary>
        /// Aliases copy values, so Room and Rooms are both 1, and DwgCategory equals CADLayer at
        /// 19. Inserting a member among the earlier ones renumbers every later member and its
        /// alias.
        /// </summary>
        Room = Rooms,
        Wall = Walls,
        BasicWall = BasicWalls,
        CurtainWall = CurtainWalls,
        StackedWall = StackedWalls,
        Floor = Floors,
        Ceiling = Ceilings,
        Roof = Roofs,
        Door = Doors,
        Window = Windows,
        Part = Parts,
        Column = Columns,
        StructuralColumn = StructuralColumns,
        StructuralFraming = StructuralFramings,
        Line = ModelLines,
        RoomSeparationLine = SeparationLines,
        DwgImportInstance = CADImport,
        DwgCategory = CADLayer
    }
}

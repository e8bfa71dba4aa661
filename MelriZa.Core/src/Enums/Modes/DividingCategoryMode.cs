namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Category of the elements that divide walls or parts.
    /// </summary>
    public enum DividingCategoryMode
    {
        Floors,
        Ceilings,
        Roofs,
        Floor = Floors,
        Ceiling = Ceilings,
        Roof = Roofs
    }
}

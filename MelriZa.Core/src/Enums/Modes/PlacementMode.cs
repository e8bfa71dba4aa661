namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Whether created elements are added to or replace the existing ones.
    /// </summary>
    public enum PlacementMode
    {
        Addition,
        Substitution,
        Replace = Substitution
    }
}

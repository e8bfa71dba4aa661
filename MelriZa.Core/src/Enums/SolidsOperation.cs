namespace MelriZa.Enums
{
    /// <summary>
    /// Operation performed on interacting solids.
    /// </summary>
    public enum SolidsOperation
    {
        Join,
        Unjoin,
        SwitchJoinOrder,
        AddCut,
        RemoveCut,
        UnjoinAndRemoveCut,
        Cut = AddCut
    }
}

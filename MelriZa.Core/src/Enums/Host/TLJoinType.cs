namespace MelriZa.Enums.Host
{
    /// <summary>
    /// Join type at a wall end, mirroring the host's join types. Callers cast it straight to the
    /// host's JoinType, so Abut and Miter keep the host's numbers.
    /// </summary>
    public enum TLJoinType
    {
        Abut,
        Miter,
        None = 3,
        NoJoin,
        Off,
        Undefined,
        Unjoin,
        Unset
    }
}

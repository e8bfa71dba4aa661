namespace MelriZa.Enums.Host
{
    /// <summary>
    /// Join type at a wall end, mirroring the host's join types.
    /// </summary>
    public enum TLJoinType
    {
        None,
        Miter,
        Abut,
        NoJoin,
        Off,
        Undefined,
        Unjoin,
        Unset
    }
}

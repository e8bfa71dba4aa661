namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Reference location of a split or a division.
    /// </summary>
    public enum LocationMode
    {
        Base,
        Top,
        Start,
        End,
        Left,
        Right,
        Unconnected,
        ExcludeRemainder,
        ExcludeRemainderAndCut,
        OffsetFromBaseByFractionUnits,
        OffsetFromBaseByHorizontalFractionUnits,
        OffsetFromBaseByVectorUnits
    }
}

namespace MelriZa.Enums.Host
{
    /// <summary>
    /// Wall line used as a reference, mirroring the host's wall location lines.
    /// </summary>
    public enum TLWallLocationLine
    {
        AsIs,
        WallCenterline,
        CoreFaceInterior,
        FinishFaceInterior,
        CoreCenterline,
        CoreFaceExterior,
        FinishFaceExterior,
        None,
        WallMid,
        WallCenterlineAlign,
        CoreCenterlineAlign,
        CoreExteriorAlign,
        CoreInteriorAlign,
        FinishFaceExteriorAlign,
        FinishFaceInteriorAlign,
        WallCenterLine = WallCenterline,
        CoreExterior = CoreFaceExterior,
        CoreInterior = CoreFaceInterior
    }
}

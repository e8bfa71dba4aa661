namespace MelriZa.Enums.Host
{
    /// <summary>
    /// Function of a compound structure layer, mirroring the host's layer functions.
    /// </summary>
    public enum TLLayerFunction
    {
        Finish2,
        Structure,
        Substrate,
        Insulation,
        Finish,
        Coating,
        Air
    }
}

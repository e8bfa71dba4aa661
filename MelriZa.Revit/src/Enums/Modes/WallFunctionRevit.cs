namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Wall type functions with the host's numbers, for comparing with a stored function value.
    /// </summary>
    public enum WallFunctionRevit
    {
        Interior = 0,
        Exterior = 1
    }
}

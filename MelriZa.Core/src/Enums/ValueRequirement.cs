namespace MelriZa.Enums
{
    /// <summary>
    /// Rule a parameter value must meet to be accepted.
    /// </summary>
    public enum ValueRequirement
    {
        Any,
        Number,
        Positive,
        Negative,
        ZeroPositive,
        ZeroNegative,
        GreaterThan1,
        MustHaveValue,
        RequiredButCleared,
        MustBePositive = Positive
    }
}

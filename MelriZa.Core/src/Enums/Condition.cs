namespace MelriZa.Enums
{
    /// <summary>
    /// Comparison a filter applies between a parameter value and the wanted value.
    /// </summary>
    public enum Condition
    {
        EqualTo,
        NotEqualTo,
        ContainsText,
        NotContainsText,
        StartsWith,
        EndsWith,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        EqualsText = EqualTo,
        NotEqualsText = NotEqualTo
    }
}

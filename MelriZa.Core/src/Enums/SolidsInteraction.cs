namespace MelriZa.Enums
{
    /// <summary>
    /// Kind of interaction between solids that is checked or listed.
    /// </summary>
    public enum SolidsInteraction
    {
        SelectInteractionMode,
        Intersections,
        Joined,
        Cut,
        CanCut,
        BeingCut,
        CanBeCut,
        CuttingItem,
        CuttingItems,
        CuttingItemOrCanBeCutBy,
        ElementCutsOneChild,
        ElementCutsOneParent,
        IntersectionOrCutting
    }
}

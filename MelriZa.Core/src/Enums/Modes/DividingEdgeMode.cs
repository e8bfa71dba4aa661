namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Edge of the dividing elements that parts or walls are cut at.
    /// </summary>
    public enum DividingEdgeMode
    {
        InferiorAbove,
        SuperiorAbove,
        InferiorBelow,
        SuperiorBelow,
        Inferior,
        Superior,
        BottomEdge,
        TopEdge,
        CustomPlaneBased,
        ReferenceAndCustomPlaneBased,
        SelectedElementLinkedJoined,
        SelectedElementLinkedSeparate
    }
}

namespace MelriZa.Model.Data; 

/// <summary>
/// Class to store Revit wall constraints information
/// </summary>
internal class WallConstraintsInfo
{
    /// <summary>
    /// Target wall instance
    /// </summary>
    internal Wall Wall { get; set; }

    /// <summary>
    /// Base height offset of the wall instance
    /// </summary>
    internal double BaseOffset { get; set; }

    /// <summary>
    /// Id of the global parameter that drives the base height offset of the wall instance
    /// </summary>
    internal ElementId BaseOffsetGlobalParamId { get; set; }

    /// <summary>
    /// Height of the wall instance
    /// </summary>
    internal double Height { get; set; }

    /// <summary>
    /// Identifier of the top limit of the wall instance
    /// </summary>
    internal ElementId TopRestriction { get; set; }

    /// <summary>
    /// Offset from the top limit of the wall instance
    /// </summary>
    internal double TopOffset { get; set; }

    /// <summary>
    /// Id of the global parameter that drives the top height offset of the wall instance
    /// </summary>
    internal ElementId TopOffsetGlobalParamId { get; set; }

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="wall">Wall instance</param>
    /// <param name="baseOffset">Base height offset</param>
    /// <param name="baseOffsetGlobalParamId">Base height offset global parameter id</param>
    /// <param name="topHeight">Wall instance height</param>
    /// <param name="topRestriction">Top limit element's id or LevelId.Invalid</param>
    /// <param name="topOffset">Offset from top height limit element of the wall instance</param>
    /// <param name="topOffsetGlobalParamId">Top offset global parameter id or null</param>
    internal WallConstraintsInfo(Wall wall, double baseOffset, ElementId baseOffsetGlobalParamId, double topHeight, ElementId topRestriction, double topOffset = 0, ElementId topOffsetGlobalParamId = null)
    {
        // Values are stored as given; no check ties Height, TopRestriction and TopOffset together,
        // so callers keep them consistent.
        Wall = wall;
        BaseOffset = baseOffset;
        BaseOffsetGlobalParamId = baseOffsetGlobalParamId;
        // The topHeight argument is stored in Height.
        Height = topHeight;
        TopRestriction = topRestriction;
        TopOffset = topOffset;
        // Left null by default, meaning no global parameter drives the top offset.
        TopOffsetGlobalParamId = topOffsetGlobalParamId;
    }
}

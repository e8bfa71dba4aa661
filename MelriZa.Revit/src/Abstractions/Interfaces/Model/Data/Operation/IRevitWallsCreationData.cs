/*
 * Adds Revit-specific settings to IWallsCreationData: creation and top levels, wall type, offsets,
 * height, element ids of global parameters for both offsets, a map between levels and the set of
 * all project levels. Setters are internal, so code outside this assembly can only read them.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation;

/// <summary>
/// Interface for wall creation operation data.
/// </summary>
internal interface IRevitWallsCreationData : IWallsCreationData
{
    Level CreationLevel { get; internal set; }
    
    WallType WallType { get; internal set; }
    
    Level TopLevel { get; internal set; }
    
    double BaseOffset { get; internal set; }
    
    double HeightOffset { get; internal set; }
    
    double ProperHeight { get; internal set; }
    
    ElementId BaseOffsetGlobalParamId { get; internal set; }
    
    ElementId HeightOffsetGlobalParamId { get; internal set; }
    
    Dictionary<Level, Level> LevelAboveToLevel { get; internal set; }
    
    HashSet<Level> AllProjectLevels { get; internal set; }
}

/*
 * These static extension methods do four jobs. They reset settings objects to fixed defaults,
 * restore a lock-to-level parameter from its stored locked or unlocked values, build new
 * operation-data objects from one XpressData, and copy property values between two operation-data
 * objects of the same interface. The builder methods read only from XpressData and their own
 * arguments, and each returns a newly constructed object, so one XpressData can feed several
 * operations. The copy methods overwrite the target from the source one property at a time and
 * keep no state of their own; any property a copy method does not list keeps its value on the
 * target.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Base;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions
{
	/// <summary>
	/// Every member is a static extension method and the class has no fields, so the calls neither
	/// share state nor depend on being made in a particular order.
	/// </summary>
	public static class DataExtensions
	{
		#region Settings

		/// <summary>
		/// Resets the view-related settings. When the host version is theme based, the theme
		/// follows the host; otherwise it is fixed to LightTwo. For example, passing false sets
		/// ChosenTheme to LightTwo, LastViewSettings to null and LimitToVisible to false.
		/// </summary>
		public static void SetDefaultValues(this Definitions definitions, bool isHostVersionThemeBased)
		{
			definitions.ChosenTheme = isHostVersionThemeBased ? MelriZa.Enums.Theme.InheritedFromHost : MelriZa.Enums.Theme.LightTwo;
			// After a reset no earlier view settings remain, so code that reads LastViewSettings
			// after this call has to handle null.
			definitions.LastViewSettings = null;
			definitions.LimitToVisible = false;
		}

		/// <summary>
		/// A single-assignment setter written as an extension, so it is called on a Definitions in
		/// the same way as the reset above.
		/// </summary>
		public static void SetLimitToVisible(this Definitions definitions, bool value) => definitions.LimitToVisible = value;

		/// <summary>
		/// Sets all five stored strings to an empty string rather than null, so code reading these
		/// properties after a reset gets empty text and not a null reference.
		/// </summary>
		public static void SetDefaultValues(this AuthPersistedData authPersistedData)
		{
			authPersistedData.CommonId = string.Empty;
			authPersistedData.OlId = string.Empty;
			authPersistedData.HwId = string.Empty;
			authPersistedData.UsrNm = string.Empty;
			authPersistedData.Psrd = string.Empty;
		}

		#endregion

		/// <summary>
		/// Switches the current value between two remembered values, chosen by IsLockedToLevel, and
		/// then rebuilds the text form to match.
		/// </summary>
		public static void UpdateValuesBasedOnLockedStatus(this LockToLevelParameterData<double> parameter)
		{
			// Global parameters are left entirely unchanged, including their string value.
			if (!parameter.IsGlobal)
			{
				// Value and InternalValue come from the same branch, so the two always agree. For
				// example, with IsLockedToLevel true, LastLockedValue 2.5 becomes Value and
				// LastLockedInternalValue becomes InternalValue, and the unlocked pair is not
				// read.
				parameter.Value = parameter.IsLockedToLevel ? parameter.LastLockedValue : parameter.LastUnlockedValue;
				parameter.InternalValue = parameter.IsLockedToLevel ? parameter.LastLockedInternalValue : parameter.LastUnlockedInternalValue;

				// The string is rebuilt from Value after Value has been replaced, so it shows the
				// newly chosen number; GetFormattedValue is called with 4. Moving this call above
				// the two assignments would leave the text of the old value.
				parameter.SetValueAsString(parameter.Value.GetFormattedValue(4));
			}
		}

		#region Data based on XpressData

		/// <summary>
		/// Builds data for placing new walls. Placement is always Addition with no target side, and
		/// end joins, miter joins and room bounding are always allowed. Join geometry, continuous
		/// walls, height, elevation and WallTypeName are taken from XpressData.
		/// </summary>
		public static IWallsCreationData GetWallsCreationData(this XpressData xpressData)
		{
			return new WallsCreationData
			{
				SourceElements = xpressData.SourceElements,

				PlacementMode = PlacementMode.Addition,
				TargetSide = null,

				HeightParam = xpressData.WallHeightParam,
				ElevationParam = xpressData.WallElevationParam,
				TypeName = xpressData.WallTypeName,

				IsJoinGeometryAllowed = xpressData.IsJoinGeometryAllowed,
				IsJoinEndAllowed = true,
				IsMiterJoinAllowed = true,
				IsRoomBoundingAllowed = true,
				IsCreateContinuousWalls = xpressData.IsCreateContinuousWalls
			};
		}

		/// <summary>
		/// Differs from GetWallsCreationData in what it fixes: the type comes from
		/// ExternalWallTypeName, join geometry is always allowed whatever XpressData holds, miter
		/// joins are never allowed, and the caller's target side is set. Layer thickness is not
		/// locked, the layer function is Finish2 and retrieval is Filtering. Each call creates a
		/// new millimetre ComputationHeightParam with value 0 and a ZeroPositive requirement.
		/// </summary>
		public static IWallFinishesCreationData GetWallFinishesCreationData(this XpressData xpressData, TargetSide targetSide)
		{
			return new WallFinishesCreationData
			{
				SourceElements = xpressData.SourceElements,

				PlacementMode = PlacementMode.Addition,
				TargetSide = targetSide,

				HeightParam = xpressData.WallHeightParam,
				ElevationParam = xpressData.WallElevationParam,
				TypeName = xpressData.ExternalWallTypeName,

				IsJoinGeometryAllowed = true,
				IsJoinEndAllowed = true,
				IsMiterJoinAllowed = false,
				IsRoomBoundingAllowed = true,
				IsCreateContinuousWalls = xpressData.IsCreateContinuousWalls,
				IsTypeRenamingAllowed = xpressData.IsTypeRenamingAllowed,

				IsLockedLayerThickness = false,
				ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.ZeroPositive),

				CreationByRetrievalMode = CreationByRetrievalMode.Filtering,
				LayerFunction = TLLayerFunction.Finish2,
				LayerThicknessParam = xpressData.LayerThicknessParam,
				MaterialName = xpressData.ExternalMaterialName,
				Mode = xpressData.WallFinishMode
			};
		}

		/// <summary>
		/// Unlike the finishes builder, this one accepts a null target side. It fills only the
		/// source elements, the target side and a new zero millimetre computation-height param;
		/// every other property keeps the default of WallTargetSideOperationData.
		/// </summary>
		public static IWallTargetSideOperationData GetWallTargetSideOperationData(this XpressData xpressData, TargetSide? targetSide)
		{
			return new WallTargetSideOperationData
			{
				SourceElements = xpressData.SourceElements,

				TargetSide = targetSide,
				ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.ZeroPositive)
			};
		}

		/// <summary>
		/// Has the same shape as the target-side builder and also sets
		/// IsFlipReversedExternalWallsAllowed to true on every call.
		/// </summary>
		public static IWallTypeAdjustmentData GetWallTypeAdjustmentData(this XpressData xpressData, TargetSide? targetSide)
		{
			return new WallTypeAdjustmentData
			{
				SourceElements = xpressData.SourceElements,

				TargetSide = targetSide,

				ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.ZeroPositive),

				IsFlipReversedExternalWallsAllowed = true
			};
		}

		/// <summary>
		/// The flag chooses the outline limit and is also stored as IsCeilingOperation: true takes
		/// CeilingOutlineLimit and false takes FloorOutlineLimit. Sill position is always AsIs.
		/// </summary>
		public static IHorizontalElemsCreationData GetHorizontalElemsCreationData(this XpressData xpressData, bool isCeilingOperation)
		{
			return new HorizontalElemsCreationData
			{
				SourceElements = xpressData.SourceElements,
				IsCeilingOperation = isCeilingOperation,
				OutlineLimit = isCeilingOperation ? xpressData.CeilingOutlineLimit : xpressData.FloorOutlineLimit,
				SillPosition = TLWallLocationLine.AsIs,
				PreventCurtainWallOffset = xpressData.PreventCurtainWallOffset
			};
		}

		/// <summary>
		/// Apart from the source elements and the given frame mode, every value is fixed: placement
		/// is FromCenterToEnd, retrieval is Filtering and the insertion dimension is locked.
		/// </summary>
		public static IFramesCreationData GetFramesCreationData(this XpressData xpressData, FrameMode frameMode)
		{
			return new FramesCreationData
			{
				SourceElements = xpressData.SourceElements,

				FrameMode = frameMode,

				PlacementMode = FramePlacementMode.FromCenterToEnd,
				CreationByRetrievalMode = CreationByRetrievalMode.Filtering,
				IsInsertionDimensionLocked = true
			};
		}

		/// <summary>
		/// The interaction and category name come from the caller, and linked models follow
		/// XpressData. Every result is marked as a new check, with adjacency not allowed and
		/// neither structural nor non-structural elements excluded.
		/// </summary>
		public static IInteractionCheckData GetInteractionCheckData(this XpressData xpressData, SolidsInteraction interaction, string interactionCategoryName)
		{
			return new InteractionCheckData
			{
				SourceElements = xpressData.SourceElements,
				Interaction = interaction,
				InteractionCategoryName = interactionCategoryName,
				IncludeLinkedModels = xpressData.IncludeLinkedModels,
				IsNewCheck = true,
				IsAdjacencyAllowed = false,
				ExcludeStructural = false,
				ExcludeNonStructural = false
			};
		}

		/// <summary>
		/// Only the source elements come from XpressData; join permission and cutting of split
		/// faces are both turned off.
		/// </summary>
		public static ISolidsOperationData GetSolidsOperationData(this XpressData xpressData, SolidsInteraction interaction, SolidsOperation operation)
		{
			return new SolidsOperationData
			{
				SourceElements = xpressData.SourceElements,
				Interaction = interaction,
				Operation = operation,
				IsJoinPermissionAllowed = false,
				IsCutSplitFaces = false
			};
		}

		/// <summary>
		/// Every mode is fixed here: the edition is dividing elements, the dividing edge is
		/// InferiorAbove, the operation is Exclusion, selection is Filtering and location is Top.
		/// Only the part material name comes from the caller.
		/// </summary>
		public static IPartsEditionData GetPartsEditionData(this XpressData xpressData, string partMaterialName)
		{
			return new PartsEditionData
			{
				SourceElements = xpressData.SourceElements,

				Edition = Edition.EditByDividingElements,
				DividingEdgeMode = DividingEdgeMode.InferiorAbove,
				OperationMode = PartsOperationMode.Exclusion,
				SelectionMode = RetrievalMode.Filtering,
				LocationMode = LocationMode.Top,
				PartMaterialName = partMaterialName
			};
		}

		#endregion

		#region Copy property values

		/// <summary>
		/// Each copy method assigns the listed properties from sourceData to thisData directly,
		/// with no conversion and no new objects. None of the interface-based overloads copy
		/// SourceElements, so the target keeps its own elements.
		/// </summary>
		public static void CopyPropertyValues(this IWallTargetSideOperationData thisData, IWallTargetSideOperationData sourceData)
		{
			thisData.TargetSide = sourceData.TargetSide;
			thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
		}

		/// <summary>
		/// Copies placement, target side, height, elevation, type name and the join flags; anything
		/// outside this list keeps its value on thisData.
		/// </summary>
		public static void CopyPropertyValues(this IWallsCreationData thisData, IWallsCreationData sourceData)
		{
			thisData.PlacementMode = sourceData.PlacementMode;
			thisData.TargetSide = sourceData.TargetSide;

			thisData.HeightParam = sourceData.HeightParam;
			thisData.ElevationParam = sourceData.ElevationParam;
			thisData.TypeName = sourceData.TypeName;

			thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
			thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
			thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
			thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
			thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;
		}

		/// <summary>
		/// Covers the same wall fields as the IWallsCreationData overload. It also copies the
		/// line-based settings: the retrieval and room-line modes, the tolerance, the width limits,
		/// the rounding, the line handling and the room options that follow creation.
		/// </summary>
		public static void CopyPropertyValues(this IWallsByLinesCreationData thisData, IWallsByLinesCreationData sourceData)
		{
			thisData.PlacementMode = sourceData.PlacementMode;
			thisData.TargetSide = sourceData.TargetSide;

			thisData.HeightParam = sourceData.HeightParam;
			thisData.ElevationParam = sourceData.ElevationParam;
			thisData.TypeName = sourceData.TypeName;

			thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
			thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
			thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
			thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
			thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;

			thisData.CreationByRetrievalMode = sourceData.CreationByRetrievalMode;
			thisData.CreationByRoomLinesMode = sourceData.CreationByRoomLinesMode;
			thisData.AlignmentToleranceParam = sourceData.AlignmentToleranceParam;

			thisData.MinWallWidthParam = sourceData.MinWallWidthParam;
			thisData.MaxWallWidthParam = sourceData.MaxWallWidthParam;
			thisData.RoundingPlacesParam = sourceData.RoundingPlacesParam;

			thisData.LineType = sourceData.LineType;
			thisData.DeleteLinesAfterWallsCreation = sourceData.DeleteLinesAfterWallsCreation;
			thisData.IsByAxis = sourceData.IsByAxis;
			thisData.IsLongestLineReference = sourceData.IsLongestLineReference;

			thisData.AdjustWallTypeToWidth = sourceData.AdjustWallTypeToWidth;
			thisData.CreateRoomsAfterwards = sourceData.CreateRoomsAfterwards;
			thisData.AdjustWallTypeToFunction = sourceData.AdjustWallTypeToFunction;
			thisData.RoomPrefix = sourceData.RoomPrefix;
		}

		/// <summary>
		/// Copies the shared wall fields plus the finish-specific ones, including
		/// ComputationHeightParam, so the target takes the source's computation height instead of
		/// the zero param the builder creates.
		/// </summary>
		public static void CopyPropertyValues(this IWallFinishesCreationData thisData, IWallFinishesCreationData sourceData)
		{
			thisData.PlacementMode = sourceData.PlacementMode;
			thisData.TargetSide = sourceData.TargetSide;

			thisData.HeightParam = sourceData.HeightParam;
			thisData.ElevationParam = sourceData.ElevationParam;
			thisData.TypeName = sourceData.TypeName;

			thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
			thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
			thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
			thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
			thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;

			thisData.Mode = sourceData.Mode;
			thisData.CreationByRetrievalMode = sourceData.CreationByRetrievalMode;
			thisData.LayerThicknessParam = sourceData.LayerThicknessParam;
			thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
			thisData.MaterialName = sourceData.MaterialName;
			thisData.LayerFunction = sourceData.LayerFunction;
			thisData.IsLockedLayerThickness = sourceData.IsLockedLayerThickness;
			thisData.IsTypeRenamingAllowed = sourceData.IsTypeRenamingAllowed;
		}

		/// <summary>
		/// The ceiling-or-floor flag and the outline limit are copied together, so they stay paired
		/// on the target just as the builder pairs them.
		/// </summary>
		public static void CopyPropertyValues(this IHorizontalElemsCreationData thisData, IHorizontalElemsCreationData sourceData)
		{
			thisData.IsCeilingOperation = sourceData.IsCeilingOperation;

			thisData.OutlineLimit = sourceData.OutlineLimit;
			thisData.SillPosition = sourceData.SillPosition;
			thisData.ElevationParam = sourceData.ElevationParam;
			thisData.OutlineOffsetParam = sourceData.OutlineOffsetParam;
			thisData.TypeName = sourceData.TypeName;

			thisData.PreventCurtainWallOffset = sourceData.PreventCurtainWallOffset;
		}

		public static void CopyPropertyValues(this IFramesCreationData thisData, IFramesCreationData sourceData)
		{
			thisData.FrameMode = sourceData.FrameMode;
			thisData.PlacementMode = sourceData.PlacementMode;
			thisData.CreationByRetrievalMode = sourceData.CreationByRetrievalMode;

			thisData.ElevationParam = sourceData.ElevationParam;
			thisData.HorizontalOffsetParam = sourceData.HorizontalOffsetParam;
			thisData.NumberOfFramesParam = sourceData.NumberOfFramesParam;
			thisData.TypeName = sourceData.TypeName;

			thisData.IsInsertionDimensionLocked = sourceData.IsInsertionDimensionLocked;
			thisData.IsInteriorFacingExternal = sourceData.IsInteriorFacingExternal;
		}

		/// <summary>
		/// Copies placement, target side, elevation, offset to wall, computation height and type
		/// name.
		/// </summary>
		public static void CopyPropertyValues(this IProfilesCreationData thisData, IProfilesCreationData sourceData)
		{
			thisData.PlacementMode = sourceData.PlacementMode;
			thisData.TargetSide = sourceData.TargetSide;

			thisData.ElevationParam = sourceData.ElevationParam;
			thisData.OffsetToWallParam = sourceData.OffsetToWallParam;
			thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
			thisData.TypeName = sourceData.TypeName;
		}

		/// <summary>
		/// IsFlipReversedExternalWallsAllowed is copied as well, so a source with the flag off
		/// clears the true value the builder sets.
		/// </summary>
		public static void CopyPropertyValues(this IWallTypeAdjustmentData thisData, IWallTypeAdjustmentData sourceData)
		{
			thisData.TargetSide = sourceData.TargetSide;
			thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
			thisData.IsFlipReversedExternalWallsAllowed = sourceData.IsFlipReversedExternalWallsAllowed;
		}

		/// <summary>
		/// This overload copies no TargetSide or PlacementMode; it carries over location mode,
		/// height, vertical gap, type name and the join flags.
		/// </summary>
		public static void CopyPropertyValues(this IWallsSplitData thisData, IWallsSplitData sourceData)
		{
			thisData.LocationMode = sourceData.LocationMode;

			thisData.HeightParam = sourceData.HeightParam;
			thisData.VerticalGapParam = sourceData.VerticalGapParam;
			thisData.TypeName = sourceData.TypeName;

			thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
			thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
			thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
			thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
		}

		public static void CopyPropertyValues(this IFramesEditionData thisData, IFramesEditionData sourceData)
		{
			thisData.Edition = sourceData.Edition;
			thisData.HandlingMode = sourceData.HandlingMode;

			thisData.VerticalOffsetParam = sourceData.VerticalOffsetParam;
			thisData.HorizontalOffsetParam = sourceData.HorizontalOffsetParam;
		}

		public static void CopyPropertyValues(this IPartsEditionData thisData, IPartsEditionData sourceData)
		{
			thisData.Edition = sourceData.Edition;
			thisData.DividingEdgeMode = sourceData.DividingEdgeMode;
			thisData.OperationMode = sourceData.OperationMode;
			thisData.SelectionMode = sourceData.SelectionMode;
			thisData.LocationMode = sourceData.LocationMode;
			thisData.OffsetParam = sourceData.OffsetParam;
			thisData.PartMaterialName = sourceData.PartMaterialName;
			thisData.ReplacementMaterialName = sourceData.ReplacementMaterialName;
		}

		/// <summary>
		/// Unlike the interface overloads, this one also copies SourceElements and RetrievalMode.
		/// It covers every XpressData property the builders above read, so calling a builder on the
		/// target after this copy gives the same settings as calling it on the source.
		/// </summary>
		public static void CopyPropertyValues(this XpressData thisData, XpressData sourceData)
		{
			thisData.SourceElements = sourceData.SourceElements;
			thisData.RetrievalMode = sourceData.RetrievalMode;
			thisData.WallFinishMode = sourceData.WallFinishMode;
			thisData.FloorOutlineLimit = sourceData.FloorOutlineLimit;
			thisData.CeilingOutlineLimit = sourceData.CeilingOutlineLimit;

			thisData.MakeLinkedModelsOptionAvailable = sourceData.MakeLinkedModelsOptionAvailable;
			thisData.IncludeLinkedModels = sourceData.IncludeLinkedModels;

			thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;
			thisData.IsTypeRenamingAllowed = sourceData.IsTypeRenamingAllowed;
			thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
			thisData.PreventCurtainWallOffset = sourceData.PreventCurtainWallOffset;
			thisData.ShouldCreateParts = sourceData.ShouldCreateParts;

			thisData.RoomLevelName = sourceData.RoomLevelName;
			thisData.WallTypeName = sourceData.WallTypeName;
			thisData.ExternalMaterialName = sourceData.ExternalMaterialName;
			thisData.ExternalWallTypeName = sourceData.ExternalWallTypeName;

			thisData.WallHeightParam = sourceData.WallHeightParam;
			thisData.WallElevationParam = sourceData.WallElevationParam;
			thisData.LayerThicknessParam = sourceData.LayerThicknessParam;
		}

		#endregion
	}
}

/*
 * Declares the enumerations and one small class that the graphics and layout engine code exchanges
 * as shared vocabulary: graphics error codes, measurement units, a location and length range, text
 * and paragraph attribute identifiers, story and alignment choices, project open and page command
 * options, spread, grid, page insertion and image import settings. The file has no methods and no
 * state. The meaning of each value comes from its number, so renumbering a member changes what
 * existing numeric values refer to.
 */
using System;

namespace ALRARIX.MANAGED.GRAPHICS {
/// <summary>
/// Every value is written out explicitly and runs from 0 through 71 with no gaps. Because of this,
/// reordering the members leaves each error's number unchanged.
/// </summary>
public enum GraphicsError {
    kNoErr = (0),
    kErr_Undetermined = (1),
    kErr_BadIdx = (2),
    kErr_BadParam = (3),
    kErr_BadParam_OutOfRange = (4),
    kErr_MemoryFailed = (5),
    kErr_ChannelData_CloneFailed = (6),
    kErr_Create_Failed = (7),
    kErr_Create_FactoryFailed = (8),
    kErr_Create_TileAdaptorFailed = (9),
    kErr_Create_ICGFailed = (10),
    kErr_Create_FilterFailed = (11),
    kErr_Create_DictionaryFailed = (12),
    kErr_Create_FilterPipelineFailed = (13),
    kErr_Env_BadSession = (14),
    kErr_Env_InvalidRegistry = (15),
    kErr_ICGDisc_FileNotFound = (16),
    kErr_ICG_Spec_Missing_Parent = (17),
    kErr_Init_Failed = (18),
    kErr_Repository_ID_Not_Found = (19),
    kErr_Spec_Already_Exists = (20),
    kErr_PlugIn_FormatReadFailed = (21),
    kErr_PlugIn_TileFailure = (22),
    kErr_PlugIn_AdaptTile_Failed = (23),
    kErr_PlugIn_DataProvider_NotFound = (24),
    kErr_PlugIn_DataProvider_NotSupported = (25),
    kErr_PlugIn_DataProvider_IOFailed = (26),
    kErr_Process_Registry_Failed = (27),
    kErr_Process_Dictionaries_Failed = (28),
    kErr_SetupTile_Failed = (29),
    kErr_RasterData_NotFound = (30),
    kErr_RasterData_NotSupported = (31),
    kErr_RasterData_SizeMismatch = (32),
    kErr_Session_No_Spec_Reg = (33),
    kErr_Tile_Interest_RasterData_Size_Mismatch = (34),
    kErr_Image_Type_Not_Found = (35),
    kErr_Codec_Not_Supported = (36),
    kErr_Codec_Bad_File = (37),
    kErr_Codec_Bad_RLE_Line = (38),
    kErr_Codec_Bad_RLE_Delta = (39),
    kErr_Codec_Memory_Error = (40),
    kErr_Codec_Invalid_Dictionary = (41),
    kErr_Codec_DecompressionError = (42),
    kErr_AdaptTile_Failed = (43),
    kErr_Invalid_Scale_Param = (44),
    kGraphicsErrorCloneFailed = (45),
    /// <summary>
    /// These eight numbered bad-parameter codes take the consecutive values 46 through 53.
    /// </summary>
    kGraphicsErrorBadParam1 = (46),
    kGraphicsErrorBadParam2 = (47),
    kGraphicsErrorBadParam3 = (48),
    kGraphicsErrorBadParam4 = (49),
    kGraphicsErrorBadParam5 = (50),
    kGraphicsErrorBadParam6 = (51),
    kGraphicsErrorBadParam7 = (52),
    kGraphicsErrorBadParam8 = (53),
    kErr_Invalid_DPI = (54),
    kErr_Invalid_Depth = (55),
    kErr_Invalid_ImageWidth = (56),
    kErr_Invalid_ImageHeight = (57),
    kErr_RequiredElementNotInDictionary = (58),
    kErr_Image_Interpolation_Failed = (59),
    kErr_Image_Downsample_Failed = (60),
    kErr_DataProviderCannotBeCreated = (61),
    kErr_AggregateNotFound = (62),
    kErr_CouldNotCreateColorspace = (63),
    kErr_Create_RasterComponentFailed = (64),
    kErr_Create_LUTFailed = (65),
    kErr_Create_FontFailed = (66),
    kErr_Create_FontArrayFailed = (67),
    kErr_EndianFault = (68),
    kErr_FileAccessError = (69),
    kErr_FileIOError = (70),
    kErr_Plugin_Missing_FlashPlugin = (71)
};

}

namespace ALRARIX.MANAGED.LAYOUTENGINE {

/// <summary>
/// The values are implicit: kInches is 0, kPixels is 11 and kInvalidMeasurementUnits is 12. A
/// member inserted anywhere above kInvalidMeasurementUnits shifts every value after it.
/// </summary>
public enum MeasurementUnits {
    kInches,
    kMillimeters,
    kInPicas,
    kPicas,
    kPoints,
    kInchesDecimal,
    kCiceros,
    kCentimeters,
    kPicasIndec,
    kQ,
    kAgates,
    kPixels,
    kInvalidMeasurementUnits
};

/// <summary>
/// Holds a location and a length as public mutable fields. The constructor sets nothing, so a new
/// Range starts with both fields at 0.
/// </summary>
public class Range {
    public int location;
    public int length;
    
    public Range() {
    }
}

}

namespace ALRARIX.MANAGED.LAYOUTENGINE.STORY {

/// <summary>
/// Numbering starts at 1, so the default value 0 names no attribute. Implicit members count up from
/// the last explicit value, which makes kTextAttributeSending 14.
/// </summary>
public enum TextAttribute {
    kTextAttributeFont = 1,
    kTextAttributeFace,
    kTextAttributeSize,
    kTextAttributeHScale,
    kTextAttributeColor,
    kTextAttributeTrapValue,
    kTextAttributeShade,
    kTextAttributeKern,
    kTextAttributeTrack,
    kTextAttributeBaseShift,
    kTextAttributeOpcode,
    kTextAttributeTrapCustom,
    kTextAttributeVScale,
    kTextAttributeSending,
    /// <summary>
    /// This jump leaves 15 and 16 unused. kTextAttributeXTAttribs then comes out as 20.
    /// </summary>
    kTextAttributeFontSize = 17,
    kTextAttributeFontSetID,
    kTextAttributeScript,
    kTextAttributeXTAttribs,
    /// <summary>
    /// 21 to 24 are skipped here, and kTextAttributeLanguage is 26.
    /// </summary>
    kTextAttributeOpacity = 25,
    kTextAttributeLanguage,
    /// <summary>
    /// 27 is skipped, and the members after this one run on to kTextAttributeTextStream at 34.
    /// </summary>
    kTextAttributeLigature = 28,
    kTextAttributeBlendMode,
    kTextAttributeEmphasis,
    kTextAttributeAllowSending,
    kTextAttributeHalfWidthUpright,
    kTextAttributeTextDirection,
    kTextAttributeTextStream
};

/// <summary>
/// Like TextAttribute, this enum starts at 1 and has gaps. kParagraphAttributeRuleBelowRel is 11,
/// and 12 to 16 are unused.
/// </summary>
public enum ParagraphAttribute {
    kParagraphAttributeKeepWithNext = 1,
    kParagraphAttributeGridLock,
    kParagraphAttributeRelative,
    kParagraphAttributeKeepTogether,
    kParagraphAttributeKeepAll,
    kParagraphAttributeRuleAbove,
    kParagraphAttributeRuleBelow,
    kParagraphAttributeRuleAboveTextLen,
    kParagraphAttributeRuleBelowTextLen,
    kParagraphAttributeRuleAboveRel,
    kParagraphAttributeRuleBelowRel,
    kParagraphAttributeCharacterAlignment = 17,
    kParagraphAttributeJustification,
    kParagraphAttributeDropCapLines,
    kParagraphAttributeDropCapCharacters,
    kParagraphAttributeAloneLinesAtStart,
    kParagraphAttributeAloneLinesAtEnd,
    /// <summary>
    /// 23 and 24 are skipped. The rule-above group then runs from RuleAboveWidth at 32 to
    /// RuleAbovePosition at 38, and the rule-below group from 39 to 45.
    /// </summary>
    kParagraphAttributeLanguage = 25,
    kParagraphAttributeLeftIndent,
    kParagraphAttributeFirstIndent,
    kParagraphAttributeRightIndent,
    kParagraphAttributeLeading,
    kParagraphAttributeSpaceBefore,
    kParagraphAttributeSpaceAfter,
    kParagraphAttributeRuleAboveWidth,
    kParagraphAttributeRuleAboveStyle,
    kParagraphAttributeRuleAboveColor,
    kParagraphAttributeRuleAboveShade,
    kParagraphAttributeRuleAboveLeftIndent,
    kParagraphAttributeRuleAboveRightIndent,
    kParagraphAttributeRuleAbovePosition,
    kParagraphAttributeRuleBelowWidth,
    kParagraphAttributeRuleBelowStyle,
    kParagraphAttributeRuleBelowColor,
    kParagraphAttributeRuleBelowShade,
    kParagraphAttributeRuleBelowLeftIndent,
    kParagraphAttributeRuleBelowRightIndent,
    kParagraphAttributeRuleBelowPosition,
    /// <summary>
    /// 46 to 57 are unused. The members from here run up to kParagraphAttributeHangingBehaviour at
    /// 64.
    /// </summary>
    kParagraphAttributeRuleAboveOpacity = 58,
    kParagraphAttributeRuleBelowOpacity,
    kParagraphAttributeRuleAboveBlendMode,
    kParagraphAttributeRuleBelowBlendMode,
    kParagraphAttributeGridType,
    kParagraphAttributeGridLevel,
    kParagraphAttributeHangingBehaviour,
    /// <summary>
    /// 65 and 67 are both skipped, so the last two members are 66 and 68.
    /// </summary>
    kParagraphAttributeFirstIndentRelativeEmSpace = 66,
    kParagraphAttributeParagraphDirection = 68
};

public enum StoryDirection {
    kStory_TopToBottom_LeftToRight,
    kStory_RightToLeft_TopToBottom,
    kStory_LeftToRight_TopToBottom,
    kStory_TopToBottom_RightToLeft
};

}

namespace ALRARIX.MANAGED.LAYOUTENGINE.ASSETSPACE {

public enum CharStyleUsageType {
    kUseIndicatorCharStyle,
    kUseParentCharStyle
};

public enum BNStyleType {
    kBNStyleTypeBullet,
    kBNStyleTypeNumber
};

/// <summary>
/// kBNAlignTop shares 0 with kBNAlignLeft, and kBNAlignBottom shares 2 with kBNAlignRight. The
/// aliases compare equal to those members, so a switch cannot give them separate case labels.
/// </summary>
public enum BNAlignment {
    kBNAlignLeft,
    kBNAlignCenter,
    kBNAlignRight,
    kBNAlignTop = kBNAlignLeft,
    kBNAlignBottom = kBNAlignRight
};

}

namespace ALRARIX.MANAGED.LAYOUTENGINE.PROJECT {

/// <summary>
/// Each option is a single bit, so options combine with bitwise OR: kHideDoc | kReadOnlyDoc is 1 |
/// 32 = 33. The enum has no Flags attribute, so ToString on such a combination yields the number 33
/// rather than the member names.
/// </summary>
public enum ProjectOpenOptions {
    kNoOptions = ( 0 << 0 ),
    kHideDoc = ( 1 << 0 ), // allows the document to be opened hidden
    kSuppressWarnings = ( 1 << 1 ),
    kSkipMissingFont = ( 1 << 2 ),
    kSkipAskUsePrefs = ( 1 << 3 ), // do not ask if you should use the prefs from the document to edit
    kUseDocPrefs = ( 1 << 4 ), // use the document specific prefs if they exist
    kReadOnlyDoc = ( 1 << 5 ),
    kOpenForAppend = ( 1 << 6 ) , // open document to be able to append new stories and graphics
    kOpenForSynch = ( 1 << 7 ),
    kForceReflow = ( 1 << 8 ),
    kReimportAllPics = ( 1 << 9 ), // re-import all picts
    kAllowValidatePrepCallback = ( 1 << 10 ),
    kHiddenLayout = ( 1 << 11 ),
    kFastOpen = ( 1 << 12 ),
    kIgnoreWinImages = ( 1 << 13 )
};

/// <summary>
/// Single-bit options that combine with OR, running up to kNoCalc at 256. No member has the value
/// 0, so the default value names no option.
/// </summary>
public enum PageCommandOptions {
    kWidenSpread = ( 1 << 0 ), // if page is full up, widen spread
    kBeforeNext = ( 1 << 1 ),
    kNewSpread = ( 1 << 2 ), // create a separate spread for this page
    kApplyDefault = ( 1 << 3 ), // apply default master spread
    kNoFlow = ( 1 << 4 ), // do not flow text onto page
    kMoveLeft = ( 1 << 5 ),
                   /// <summary>
                   /// This member is bit 6, so its value is 64.
                   /// </summary>
                   kLeftOfSpine    = ( 1 << 6 ),
    kRunDone        = ( 1 << 7 ),
    kNoCalc         = ( 1 << 8 )
};

/// <summary>
/// These values are sequential, not bits. kAllSpreads is 2, not the OR of kMasterSpreads (0) and
/// kRegularSpreads (1), so it has to be tested by equality.
/// </summary>
public enum SpreadCollectionOptions { // possible collection options for a project's spreads
    kMasterSpreads,
    kRegularSpreads,
    kAllSpreads
};

/// <summary>
/// The real grids take the values 0 through 5, which are the ids from kGridIDTop up to but not
/// including kGridIDMax at 6. -1 lies outside that range.
/// </summary>
public enum GridID {
    kGridIDInvalid = -1,
    kGridIDTop = 0,
    kGridIDBottom = 1,
    kGridIDCenter = 2,
    kGridIDBaseline = 3,
    kGridIDCell = 4,
    kGridIDVerticalBaseline = 5,
    kGridIDMax = 6
};

/// <summary>
/// The members are listed in descending order, but each value is explicit. kPageInsertionOff is 0,
/// so the default value is Off.
/// </summary>
public enum AutoPageInsertionMode {
    kInvalidPageInsertion = 4,
    kPageInsertionAtEndOfLayout = 3,
    kPageInsertionAtEndOfSection = 2,
    kPageInsertionAtEndOfStory = 1,
    kPageInsertionOff = 0
};

/// <summary>
/// kOn is 0, so the default value of this enum is kOn and not kOff.
/// </summary>
public enum AutoImageImportFlag {
    kOn = 0,
    kOff = 1,
    kVerify = 2,
    kAlways = 3
};

}

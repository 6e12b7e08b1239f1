/*
 * Lists the error codes of the graphics layer as one enum whose members take sequential integer
 * values starting at zero.
 */
namespace ALRARIX.MANAGED.GRAPHICS
{
public enum GraphicsError
{
	/// <summary>
	/// No member has an explicit value, so kNoErr is 0 and each later member is one more than the
	/// one before; inserting or reordering members changes every value after that point, which
	/// matters wherever these codes are stored or compared as integers.
	/// </summary>
	kNoErr,
	kErr_Undetermined,
	kErr_BadIdx,
	kErr_BadParam,
	kErr_BadParam_OutOfRange,
	kErr_MemoryFailed,
	kErr_ChannelData_CloneFailed,
	kErr_Create_Failed,
	kErr_Create_FactoryFailed,
	kErr_Create_TileAdaptorFailed,
	kErr_Create_ICGFailed,
	kErr_Create_FilterFailed,
	kErr_Create_DictionaryFailed,
	kErr_Create_FilterPipelineFailed,
	kErr_Env_BadSession,
	kErr_Env_InvalidRegistry,
	kErr_ICGDisc_FileNotFound,
	kErr_ICG_Spec_Missing_Parent,
	kErr_Init_Failed,
	kErr_Repository_ID_Not_Found,
	kErr_Spec_Already_Exists,
	kErr_PlugIn_FormatReadFailed,
	kErr_PlugIn_TileFailure,
	kErr_PlugIn_AdaptTile_Failed,
	kErr_PlugIn_DataProvider_NotFound,
	kErr_PlugIn_DataProvider_NotSupported,
	kErr_PlugIn_DataProvider_IOFailed,
	kErr_Process_Registry_Failed,
	kErr_Process_Dictionaries_Failed,
	kErr_SetupTile_Failed,
	kErr_RasterData_NotFound,
	kErr_RasterData_NotSupported,
	kErr_RasterData_SizeMismatch,
	kErr_Session_No_Spec_Reg,
	kErr_Tile_Interest_RasterData_Size_Mismatch,
	kErr_Image_Type_Not_Found,

	/// <summary>
	/// Codec errors take values 36 through 42; the blank line before them has no effect on
	/// numbering.
	/// </summary>
	kErr_Codec_Not_Supported,
	kErr_Codec_Bad_File,
	kErr_Codec_Bad_RLE_Line,
	kErr_Codec_Bad_RLE_Delta,
	kErr_Codec_Memory_Error,
	kErr_Codec_Invalid_Dictionary,
	kErr_Codec_DecompressionError,
										
	/// <summary>
	/// Numbering continues without a gap, so kErr_AdaptTile_Failed is 43.
	/// </summary>
	kErr_AdaptTile_Failed,
	kErr_Invalid_Scale_Param,
	kGraphicsErrorCloneFailed,
	kGraphicsErrorBadParam1,
	kGraphicsErrorBadParam2,
	kGraphicsErrorBadParam3,
	kGraphicsErrorBadParam4,
	kGraphicsErrorBadParam5,
	kGraphicsErrorBadParam6,
	kGraphicsErrorBadParam7,
	kGraphicsErrorBadParam8,
	kErr_Invalid_DPI,
	kErr_Invalid_Depth,
	kErr_Invalid_ImageWidth,
	kErr_Invalid_ImageHeight,
	kErr_RequiredElementNotInDictionary,
	kErr_Image_Interpolation_Failed,
	kErr_Image_Downsample_Failed,
	kErr_DataProviderCannotBeCreated,
	kErr_AggregateNotFound,
	kErr_CouldNotCreateColorspace,
	kErr_Create_RasterComponentFailed,

	/// <summary>
	/// kErr_Create_LUTFailed is 65, and the last member is 71.
	/// </summary>
	kErr_Create_LUTFailed,
	kErr_Create_FontFailed,
	kErr_Create_FontArrayFailed,
	kErr_EndianFault,
	kErr_FileAccessError,
	kErr_FileIOError,
	kErr_Plugin_Missing_FlashPlugin,
										 
};
}

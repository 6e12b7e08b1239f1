using PackageHelper;

namespace PackageHelperDefinitions
{
    /// <summary>
    /// Result codes of Package.CreateBlioPackage and Package.CreateEPubPackage. They carry the
    /// numbers of the matching PackageErrors codes, so PackageErrors.GetErrorString reads them.
    /// </summary>
    public enum PackageHelperErrorCodes : uint
    {
        Blio_Error_No_Error = PackageErrors.QXP_OK,
        Blio_Error_Permission_Denied = PackageErrors.QXP_ERR_DESTINATION_NOT_WRITABLE,
        Blio_Error_No_Asset_List = PackageErrors.QXP_ERR_ASSETLIST_MISSING,
        Blio_Error_XPS_Not_Found = PackageErrors.QXP_ERR_XPS_MISSING,
        Blio_Error_Source_Not_Found = PackageErrors.QXP_ERR_SOURCE_INVALID,
        EPub_Error_OEBPSRoot_Not_Found = PackageErrors.QXP_ERR_REFLOW_FOLDER_MISSING,
        EPub_Error_XHTML_Not_Found = PackageErrors.QXP_ERR_REFLOW_FILES_MISSING
    }
}

/*
 * Names the temporary-folder failures after the PackageErrors codes they equal, so a value passes
 * between the two sets by a plain cast and PackageErrors.GetErrorString can describe either.
 */
using PackageHelper;

namespace PackagerInternal
{
    public class Packager
    {
        /// <summary>
        /// Results of AssetList.InitializeComponents, numbered as the matching PackageErrors codes.
        /// </summary>
        public enum ERROR_CODES : uint
        {
            ERROR_OK = PackageErrors.QXP_OK,
            ERROR_TEMPDIR_CANNOTCREATE = PackageErrors.QXP_ERR_INITIALIZATION_FAILED,
            ERROR_TEMPDIR_CANNOTDELETE = PackageErrors.QXP_ERR_TEMP_FOLDER_REMOVAL_FAILED,
            ERROR_TEMPDIR_NOTEMPLATES = PackageErrors.QXP_ERR_TEMPLATES_FOLDER_MISSING,
            ERROR_TEMPDIR_CANNOTWRITE = PackageErrors.QXP_ERR_TEMP_FOLDER_CREATION_FAILED
        }
    }
}

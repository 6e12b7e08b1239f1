/*
 * Turns the packagers' numeric error codes into readable messages. The codes are public constants.
 * A static table from code to text is built lazily on the first GetErrorString call and reused
 * after that. Codes with no entry in the table, such as QXP_OK, QXP_ERR_DOT_NET_FRAMEWORK_MISMATCH
 * and QXP_ERR_PACKAGE_HELPER_DLL_MISSING, come back as a fixed fallback text rather than an error.
 */
using System.Collections.Generic;

namespace PackageHelper
{
    public class PackageErrors
    {
        public const uint QXP_OK = 0;
        public const uint QXP_ERR_DESTINATION_NOT_WRITABLE = 1;
        public const uint QXP_ERR_ASSETLIST_MISSING = 2;
        public const uint QXP_ERR_MEDIATYPES_XML_MISSING = 3;
        public const uint QXP_ERR_XPS_MISSING = 4;
        public const uint QXP_ERR_SOURCE_INVALID = 5;
        public const uint QXP_ERR_PACKAGE_NOT_WRITABLE = 6;
        public const uint QXP_ERR_TEMPLATES_FOLDER_MISSING = 7;
        public const uint QXP_ERR_INITIALIZATION_FAILED = 8;
        public const uint QXP_ERR_TEMP_FOLDER_REMOVAL_FAILED = 9;
        public const uint QXP_ERR_TEMP_FOLDER_CREATION_FAILED = 10;
        public const uint QXP_ERR_DOT_NET_FRAMEWORK_MISMATCH = 11;
        public const uint QXP_ERR_PACKAGE_HELPER_DLL_MISSING = 12;
        public const uint QXP_ERR_REFLOW_FOLDER_MISSING = 13;
        public const uint QXP_ERR_REFLOW_FILES_MISSING = 14;

        /// <summary>
        /// Code-to-message table, left null until FillErrorList runs. Each code appears at most
        /// once, since Dictionary.Add throws on a repeated key.
        /// </summary>
        static Dictionary<uint, string> errorList;
        /// <summary>
        /// Guards the lazy fill and is set only after every entry has been added.
        /// </summary>
        static bool isListFilled;

        private static void FillErrorList()
        {
            errorList = new Dictionary<uint, string>();

            errorList.Add(QXP_ERR_DESTINATION_NOT_WRITABLE, "Unable to write to destination folder, cannot proceed with packaging.");
            errorList.Add(QXP_ERR_ASSETLIST_MISSING, "AssetList.xml file is missing inside the folder, cannot proceed with packaging.");
            errorList.Add(QXP_ERR_MEDIATYPES_XML_MISSING, "MediaTypes.xml file is missing in the Epub Packager.");
            errorList.Add(QXP_ERR_XPS_MISSING, "xps file is missing inside the folder, cannot proceed with packaging.");
            errorList.Add(QXP_ERR_SOURCE_INVALID, "Source is not a valid folder, please specify path of source folder.");
            errorList.Add(QXP_ERR_PACKAGE_NOT_WRITABLE, "Unable to modify package.");
            errorList.Add(QXP_ERR_TEMPLATES_FOLDER_MISSING, "'Templates' folder is missing in the Blio Packager");
            errorList.Add(QXP_ERR_INITIALIZATION_FAILED, "Unable to initialize components, cannot proceed with packaging.");
            errorList.Add(QXP_ERR_TEMP_FOLDER_REMOVAL_FAILED, "Unable to remove BlioTemp folder in user temp folder.");
            errorList.Add(QXP_ERR_TEMP_FOLDER_CREATION_FAILED, "Unable to create BlioTemp folder in user temp folder.");
            errorList.Add(QXP_ERR_REFLOW_FOLDER_MISSING, "Unable to create epub as reflow folder is missing.");
            errorList.Add(QXP_ERR_REFLOW_FILES_MISSING, "Unable to create epub as reflow files are missing.");

            isListFilled = true;
        }

        /// <summary>
        /// Fills the table first if needed, then looks the code up. For example, 4 gives the
        /// missing-xps text, while 0 or 99 give the fallback string.
        /// </summary>
        public static string GetErrorString(uint errorCode)
        {
            if (!isListFilled)
                FillErrorList();

            if (errorList.ContainsKey(errorCode))
                return errorList[errorCode];
            else
                return "Incorrect error code!";
        }
    }
}

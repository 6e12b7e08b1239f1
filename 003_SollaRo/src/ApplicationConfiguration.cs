/*
 * Gives the layout engine its configuration: no working directory, and a per-user preferences
 * folder under local application data.
 */
using System;
using System.IO;
using IO = ALRARIX.MANAGED.IO;
using LayoutEngine = ALRARIX.MANAGED.LAYOUTENGINE;

namespace SollaRo
{
    public class ApplicationConfiguration : LayoutEngine.IApplicationConfiguration
    {
        public ApplicationConfiguration()
            : base()
        {
        }

        public override IO.IURI GetWorkingDirectory(){
            return null;
        }

        /// <summary>
        /// Returns LocalApplicationData\Alrarix\GarriTor Document Converter and creates it when it
        /// is missing. Returns null if any step throws.
        /// </summary>
        public override IO.IURI GetPreferencesDirectory()
        {
            IO.IURI strPreferencesFolder = null;

            try
            {
                var strFolderRoot = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToString();

                int lastSlashIndex = strFolderRoot.LastIndexOf("/");
                if (lastSlashIndex > 0)
                {
                    strFolderRoot = strFolderRoot.Substring(8, lastSlashIndex - 8);
                    strFolderRoot = strFolderRoot.Replace("/", "\\");
                }

                strFolderRoot = strFolderRoot + "\\Alrarix\\GarriTor Document Converter";

                if (!Directory.Exists(strFolderRoot))
                {
                    Directory.CreateDirectory(strFolderRoot);
                }

                strPreferencesFolder = new IO.IURI("file", "", 0, strFolderRoot);

            }
            catch (Exception ex)
            {
                strPreferencesFolder = null;
            }

            return strPreferencesFolder;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ALRARIX.MANAGED.LAYOUTENGINE.PROJECT;
using ALRARIX.MANAGED.IO;
using ALRARIX.MANAGED.COMMON;

namespace SollaRo
{
    /// <summary>
    /// Turns layout-application project files into "_9x" copies that keep only print and AppStudio
    /// layouts.
    /// </summary>
    public static class ConversionUtil
    {
        //FOUR_CHAR_CODE('XDOC') for print layouts
        private const uint PRINTMEDIATYPE = 0x58444F43;
        //FOUR_CHAR_CODE('XAPS') for AppStudio format layouts
        private const uint APPSTUDIO_MEDIATYPE = 0x58415053;

        /// <summary>
        /// Shared by every call, so two conversions must not overlap.
        /// </summary>
        private static IProject mProject;

        /// <summary>
        /// The result is reassigned at each step. When a project was opened, it holds only when the
        /// export, its save and the close all succeeded.
        /// </summary>
        public static bool ConvertProject(string fileName)
        {
            bool success = false;
            IProjectCommandsFactory pcf = new IProjectCommandsFactory();

            //We have the full filename with path and extension.
            IURI project = new IURI("file", string.Empty, 0, fileName);
            try
            {
                string fileType = pcf.GetFileType(project);
                if (IsValidProjectFile(fileType))
                {
                    // Opening can fail without throwing. The null check below, not this flag,
                    // decides whether to continue.
                    success = pcf.OpenProjectFromLocation(project, (uint)(ProjectOpenOptions.kSuppressWarnings | ProjectOpenOptions.kSkipMissingFont), ref mProject);
                    if (mProject != null)
                    {
                        // These literals must stay identical, trailing characters included, to
                        // those in IsValidProjectFile, or a type passes validation here but gets
                        // the wrong extension.
                        string sDocument = "Document ";
                        string sProject = "Project ";
                        string sTemplate = "Template  ";  /* note that this is a 'magic formatting' space 
                                                            * in zero point after the 'e' which remains visible */
                        string sLibrary = "Library ";
                        ISaveCommand saveProject = null;

                        //Get the Path of the Directory of the file
                        StringBuilder newFileName = new StringBuilder(Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)));
                        // Example: "C:\Docs\Report.qxt" of type Template becomes
                        // "C:\Docs\Report_9x.qxp", and a Library becomes "Report_9x.qxl". The
                        // source file is never overwritten.
                        newFileName.Append("_9x");
                        string extension = Path.GetExtension(fileName);
                        if (string.Compare(fileType, sDocument) == 0 ||
                            string.Compare(fileType, sTemplate) == 0 ||
                            string.Compare(fileType, sProject) == 0)
                        {
                            newFileName.Append(".qxp");
                        }
                        else if (string.Compare(fileType, sLibrary) == 0)
                        {
                            newFileName.Append(".qxl");
                        }
                        else
                        {
                            // Never reached for the four validated types. It keeps the original
                            // extension as a fallback.
                            newFileName.Append(extension);
                        }

                        IURI protectedProject = new IURI("file", string.Empty, 0, newFileName.ToString());
                        uint layoutCount = mProject.GetLayoutCount();
                        // With no layouts nothing is written, but the project is still closed
                        // below.
                        if (layoutCount > 0)
                        {
                            List<ILayout> printLayouts = new List<ILayout>();
                            for (uint cntlayout = 0; cntlayout < layoutCount; cntlayout++)
                            {
                                ILayout layout = new ILayout();
                                mProject.GetLayoutByIndex(cntlayout, layout);

                                uint layoutType = layout.GetLayoutMediaType();
                                // Layouts of any other media type are dropped from the copy.
                                switch (layoutType)
                                {
                                    case PRINTMEDIATYPE:
                                    case APPSTUDIO_MEDIATYPE:
                                        printLayouts.Add(layout);
                                        break;
                                }
                            }

                            // Only the kept layouts are exported, to the "_9x" location.
                            success = pcf.CreateExportLayoutsCommand(mProject, printLayouts, protectedProject, ref saveProject);
                            if (success)
                            {
                                // A command that cannot execute is skipped silently, and success
                                // stays true; a save that fails makes it false.
                                if (saveProject.CanExecute())
                                {
                                    success = saveProject.Execute() == ErrorCode.kNoErr;
                                }
                            }
                        }
                    }

                    if (mProject != null)
                    {
                        bool closed = pcf.CloseProject(mProject);
                        success = success && closed;
                        // mProject is cleared only when closing succeeds. Otherwise it keeps the
                        // reference.
                        if (closed)
                        {
                            mProject = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from opening, exporting or saving fails the conversion and still
                // releases the project so the next call starts clean.
                success = false;
                if (mProject != null)
                {
                    pcf.CloseProject(mProject);
                    mProject = null;
                }                    
            }

            return success;
        }

        //This function validates the file that is passed to it. Validation of a file is whether it is a valid file or if it is a QXP Document.
        public static bool IsValidProjectFile(string strFileType)
        {
            // A null file type fails every comparison, because string.Compare(null, s) is
            // negative, so null returns false.
            string sDocument = "Document ";
            string sProject = "Project ";
            string sTemplate = "Template  ";  /* note that this is a 'magic formatting' space 
                                                * in zero point after the 'e' which remains visible */
            string sLibrary = "Library ";
            bool bFlag = false;

            if ((string.Compare(strFileType, sDocument) == 0) || (string.Compare(strFileType, sTemplate) == 0) || (string.Compare(strFileType, sProject) == 0) || (string.Compare(strFileType, sLibrary) == 0))
            {
                bFlag = true;
            }
            return bFlag;
        }
    }
}

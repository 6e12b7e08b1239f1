/*
 * Packages a prepared source folder into either an .xps-based package or an .epub, reporting the
 * outcome as a uint code from PackageHelperErrorCodes for each expected failure. Both entry points
 * first normalise the destination extension and derive the output folder. Unless that folder is
 * the source folder itself, they check that it can be written to. They then validate the source
 * contents and hand the paths to a worker object (AssetList or EpubPackager), whose
 * InitializeComponents must succeed before its remaining steps run in a fixed order and finish
 * with a cleanup call.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using PackagerInternal;
using System.Xml.Serialization;
using PackageHelperError = PackageHelperDefinitions.PackageHelperErrorCodes;

namespace PackageHelper
{
    /// <summary>
    /// Value type holding three 16-bit output options; as a struct it is copied whenever it is
    /// passed.
    /// </summary>
    public struct settings
    {
        public settings(UInt16 convertTifToJpeg, UInt16 compressionRatio, UInt16 reduceDpi)
        {
            this.convertTifToJpeg = convertTifToJpeg;
            this.compressionRatio = compressionRatio;
            this.reduceDpi = reduceDpi;
        }
        public UInt16 convertTifToJpeg;
        public UInt16 compressionRatio;
        public UInt16 reduceDpi;
    }


    /// <summary>
    /// Value type holding EPUB export options; CreateEPubPackage passes the whole struct to
    /// CopyResources and CreateContentOPF, and only version to CreateTableOfContents.
    /// </summary>
    public struct ePubSettings
    {
        public ePubSettings(UInt32 version, UInt16 exportAsFixedLayout, UInt16 exportAsType,
                            UInt16 renditionLayout, UInt16 renditionOrientation, UInt16 renditionSpread,
                            UInt32 originalHRes, UInt32 originalVRes)
        {
            this.version = version;
            this.mExportAsFixedLayout = exportAsFixedLayout;
            this.mExportAsType = exportAsType;
            this.mRenditionLayout = renditionLayout;
            this.mRenditionOrientation = renditionOrientation;
            this.mRenditionSpread = renditionSpread;
            this.mOriginalHRes = originalHRes;
            this.mOriginalVRes = originalVRes;
        }

        public UInt32 version;
        public UInt16 mExportAsFixedLayout;
        public UInt16 mExportAsType;
        public UInt16 mRenditionLayout;
        public UInt16 mRenditionOrientation;
        public UInt16 mRenditionSpread;
        public UInt32 mOriginalHRes;
        public UInt32 mOriginalVRes;
    }

    public class Package
    {
      
        
          
                
        /// <summary>
        /// sourceDir must not end in a backslash, because one is appended (for example "C:\in"
        /// becomes "C:\in\"). The destination extension test is case-sensitive, so "out\book" and
        /// "out\book.XPS" both get ".xps" appended.
        /// </summary>
        public static uint CreateBlioPackage(string sourceDir, string destination, settings outputSettings)
        {
            sourceDir += "\\";
            if (Path.GetExtension(destination) != ".xps")
                destination += ".xps";

            // With no directory part, for example "book.xps", GetDirectoryName gives "" and
            // destFolder becomes "\".
            string destFolder = Path.GetDirectoryName(destination) + "\\";

            // The paths are compared case-insensitively, and the write probe is skipped when
            // output goes into the source folder.
            if (!sourceDir.ToLower().Equals(destFolder.ToLower()))
            {
                try
                {
                    if (Directory.Exists(destFolder))
                    {
                        // Creating and removing a throwaway subfolder proves the existing folder
                        // is writable before any packaging work; any exception here, including
                        // from creating a missing folder, maps to Permission_Denied.
                        Directory.CreateDirectory(destFolder + "dummyfolder");
                        Directory.Delete(destFolder + "dummyfolder", true);
                    }
                    else
                    {
                        Directory.CreateDirectory(destFolder);
                    }
                }
                catch (Exception ex)
                {
                    return (uint)PackageHelperError.Blio_Error_Permission_Denied;
                }
            }


            // The checks run in this order: source directory, then AssetList.xml, then an .xps
            // file; the first that fails decides the returned code.
            if (Directory.Exists(sourceDir))
            {
                
                string[] files = Directory.GetFiles(sourceDir);
                string blioAssetFile = "";
                string xpsfile = "";
                if (File.Exists(sourceDir + "AssetList.xml"))
                {
                    blioAssetFile = sourceDir + "AssetList.xml";
                }
                else
                    return (uint)PackageHelperError.Blio_Error_No_Asset_List;

                //we need xps file...
                foreach (string eachFile in files)
                {
                    // Takes the first file with exactly ".xps" as its extension, in whatever order
                    // GetFiles yields; any further .xps files are ignored.
                    if (".xps" == Path.GetExtension(eachFile))
                    {
                        xpsfile = eachFile;
                        break;
                    }
                }

                if (xpsfile != "")
                {
                   
                    Console.WriteLine("===================================");
                    
                    // Maps the XML in AssetList.xml onto an AssetList instance, which then drives
                    // the rest of packaging.
                    XmlSerializer serializer = new XmlSerializer(typeof(AssetList));
                    AssetList assetList;
                    try
                    {
                        //Get rid of BOM.

                        UTF8Encoding utf8WithoutBOM = new System.Text.UTF8Encoding(false);
                        using (TextReader reader = new StreamReader(blioAssetFile, utf8WithoutBOM))
                        {
                            assetList = (AssetList)serializer.Deserialize(reader);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An unreadable or malformed AssetList.xml stops packaging, as a missing
                        // one does.
                        return (uint)PackageHelperError.Blio_Error_No_Asset_List;
                    }
                    // destDir keeps its trailing backslash and destFileName holds only the file
                    // name, for example "book.xps".
                    assetList.sourceDir = sourceDir;
                    assetList.destDir = destFolder;
                    assetList.destFileName = Path.GetFileName(destination);

                    Console.WriteLine(assetList.destFileName);

                    // An initialisation failure returns its code unchanged, before any assets are
                    // collected or embedded.
                    uint error = assetList.InitializeComponents();
                    if (error != (uint)PackageHelperError.Blio_Error_No_Error)
                        return error;

                    // Collection, embedding into the chosen .xps file and DeleteComponents run in
                    // this order with no code checked between them.
                    assetList.CollectAssets();
                    assetList.EmbedDataInBlioPackage(xpsfile);
                    assetList.DeleteComponents();
                    
                    
                    Console.WriteLine("========== Packaging done =========");
                    

                }
                else
                {
                    return (uint)PackageHelperError.Blio_Error_XPS_Not_Found;
                }
            }
            else
                return (uint)PackageHelperError.Blio_Error_Source_Not_Found;//Source directory not found

            // Reached only after the whole pipeline has run without an early return.
            return (uint)PackageHelperError.Blio_Error_No_Error;
        }

        /// <summary>
        /// Follows the same steps and error mapping as CreateBlioPackage, but requires an OEBPS
        /// subfolder containing flow XHTML files.
        /// </summary>
        public static uint CreateEPubPackage(string sourceDir, string destination, ePubSettings settings)
        {
            sourceDir += "\\";
            if (Path.GetExtension(destination) != ".epub")
                destination += ".epub";

            string destFolder = Path.GetDirectoryName(destination) + "\\";

            if (!sourceDir.ToLower().Equals(destFolder.ToLower()))
            {
                try
                {
                    if (Directory.Exists(destFolder))
                    {
                        Directory.CreateDirectory(destFolder + "dummyfolder");
                        Directory.Delete(destFolder + "dummyfolder", true);
                    }
                    else
                    {
                        Directory.CreateDirectory(destFolder);
                    }
                }
                catch (Exception ex)
                {
                    return (uint)PackageHelperError.Blio_Error_Permission_Denied;
                }
            }

            if (Directory.Exists(sourceDir))
            {
                // Only the top level of OEBPS is searched, because GetFiles is called without a
                // recursive option.
                if (Directory.Exists(sourceDir + "OEBPS"))
                {
                    //Check if sourceFolder has Xhtml files
                    string[] files = Directory.GetFiles(sourceDir + "OEBPS");
                    bool hasXhtmlFiles = false;
                    foreach (string eachFile in files)
                    {
                        string fileName = Path.GetFileName(eachFile);
                        // A single match is enough. "Flow_0001.xhtml" passes, while
                        // "flow_0001.xhtml" does not, because both tests are case-sensitive. Since
                        // the suffix test has no dot, any name ending in "xhtml" counts.
                        if (fileName.StartsWith("Flow_") && fileName.EndsWith("xhtml"))
                        {
                            hasXhtmlFiles = true;
                            break;
                        }
                    }
                    //If yes, Go ahead. Else return.

                    if (hasXhtmlFiles)
                    {

                        Console.WriteLine("===================================");

                        // The worker's paths must be set before InitializeComponents and the build
                        // steps that follow.
                        EpubPackager epubPackageCreator = new EpubPackager();

                        epubPackageCreator.sourceDir = sourceDir;
                        epubPackageCreator.destDir = destFolder;
                        epubPackageCreator.destFileName = Path.GetFileName(destination);

                       // A failure here returns before the EPUB folder structure is created.
                       uint error = epubPackageCreator.InitializeComponents();
                       if (error != (uint)PackageHelperError.Blio_Error_No_Error)
                           return error;

                       //Create the Epub folder structure
                       epubPackageCreator.CreateEPubStructure();
                       

                       //Copy the resources required
                       epubPackageCreator.CopyResources(settings);

                       //Copy cover image
                       epubPackageCreator.CreateBookCover();

                       //Create Table of content. 
                       epubPackageCreator.CreateTableOfContents(settings.version);

                       //Create content.opf
                       epubPackageCreator.CreateContentOPF(settings);

                       //Generate epub
                       epubPackageCreator.GenerateEpubFile();
                      
                        // Cleanup runs last, after GenerateEpubFile has produced the output.
                        epubPackageCreator.DeleteComponenets();

                        Console.WriteLine("========== Packaging done =========");
                    }
                    else
                    {
                        return (uint)PackageHelperError.EPub_Error_XHTML_Not_Found;
                    }
                }
                else
                {
                    return (uint)PackageHelperError.EPub_Error_OEBPSRoot_Not_Found;
                }
            }
            else
                return (uint)PackageHelperError.Blio_Error_Source_Not_Found;//Source directory not found

            // Reached only when every EPUB step has run without an early return.
            return (uint)PackageHelperError.Blio_Error_No_Error;
        }
    }
}

/*
 * Builds a folder tree of enhanced content in a temp folder for each run, then adds that tree and
 * the book files from the source folder to the package file handled by XpsUtility. A caller fills
 * the Asset list, either directly or through XmlSerializer via Items, and sets sourceDir, destDir
 * and destFileName. It then calls InitializeComponents to build the temp tree from the Templates
 * folder, and CollectAssets to copy each asset under a random name and record where it sits in
 * OverlayContent.xml or VideoContent.xml. EmbedDataInBlioPackage adds everything to the package,
 * and DeleteComponents tidies the destination and removes the temp tree. The temp paths are static
 * fields, so all instances share one temp tree.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PackagerInternal
{
    /// <summary>
    /// XmlSerializer maps this class to an AssetList root element. The public instance string
    /// fields are serialized as elements too, but the static path fields are not.
    /// </summary>
    [XmlRoot("AssetList")]
	public class AssetList {
        /// <summary>
        /// Backing store for Items and AddAsset. It keeps Asset objects in insertion order, which
        /// is the order CollectAssets handles them in.
        /// </summary>
        private ArrayList listAssets;

        /// <summary>
        /// Folder of the running assembly, ending in a backslash; the Templates folder is looked up
        /// under it.
        /// </summary>
        public static string appDir;
        /// <summary>
        /// Shared parent folder under the system temp path. SetupAssetTempDir and
        /// TearDownAssetTempDir delete it as a whole.
        /// </summary>
        public static string baseTempDir;
        /// <summary>
        /// This run's working folder, a random name under baseTempDir and ending in a backslash.
        /// Every temp path built by CollectAssets and EmbedDataInBlioPackage starts here.
        /// </summary>
        public static string assetTempDir;
        /// <summary>
        /// Joined as a plain string prefix, as in sourceDir + "Metadata.xml", so it must end with a
        /// backslash; destDir is likewise joined directly to destFileName.
        /// </summary>
        public string sourceDir;
        public string destDir;
        public string destFileName;
        /// <summary>
        /// Random folder name shared by all image paths of the slideshow asset being handled. An
        /// empty value means its first image has not been seen yet.
        /// </summary>
        public static string slideShowFolder;
        /// <summary>
        /// Collects anchor tags for a slideshow given image by image, until the asset's last path
        /// writes them into the viewer page.
        /// </summary>
        public static string imageRefs;

        public AssetList() {
            listAssets = new ArrayList();
        }

        /// <summary>
        /// Sets the static paths and rebuilds the temp tree, so it must run before CollectAssets or
        /// EmbedDataInBlioPackage. It returns ERROR_OK or the first error code met.
        /// </summary>
        public uint InitializeComponents() {
            try {
                appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\";
                baseTempDir = Path.GetTempPath() + @"AlrarixAssetTemp\";
                // GetRandomFileName gives a name with a dot and an extension. Dropping the
                // extension leaves a plain folder name, so each call gives a new run folder.
                assetTempDir = baseTempDir + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + @"\";
            }
            catch (Exception ex)
            {
                // Any exception while resolving the assembly location or the temp path maps to
                // CANNOTCREATE, before any folder is touched.
                return (uint)Packager.ERROR_CODES.ERROR_TEMPDIR_CANNOTCREATE;
            }

            uint error = SetupAssetTempDir();
            if (error != (uint)Packager.ERROR_CODES.ERROR_OK)
                return error;

            return (uint)Packager.ERROR_CODES.ERROR_OK;
        }

        /// <summary>
        /// Tidies the destination folder, then deletes the whole shared temp base folder. Call it
        /// only after EmbedDataInBlioPackage is done with assetTempDir.
        /// </summary>
        public void DeleteComponents() {
            Cleanup();
            TearDownAssetTempDir();
        }

        /// <summary>
        /// XmlSerializer reads and writes each Asset element through this property, so the list
        /// round-trips as repeated Asset elements directly under the root, with no wrapper element.
        /// </summary>
        [XmlElement("Asset")]
        public Asset[] Items {
            get {
                // Each call returns a new array copy, so changing the returned array leaves the
                // list alone; use AddAsset or the setter to change it.
                Asset[] itemArray = new Asset[listAssets.Count];
                listAssets.CopyTo(itemArray);
                return itemArray;
            }

            set {
                // Assigning null leaves the current list as it is. Any other array replaces the
                // whole list, and duplicates in it are kept.
                if (value == null) return;
                Asset[] itemArray = (Asset[])value;
                listAssets.Clear();
                foreach (Asset item in itemArray)
                    listAssets.Add(item);
            }
        }

        /// <summary>
        /// Returns the zero-based index the asset got in the list. No duplicate check is made.
        /// </summary>
        public int AddAsset(Asset item) {
            return listAssets.Add(item);
        }

        /// <summary>
        /// Acts only when the source and destination folders are the same path, compared without
        /// case.
        /// </summary>
        public void Cleanup()
        {
            // sourceDir, destDir and destFileName must all be set, because ToLower on a null
            // string throws. destDir must also exist for GetFileSystemEntries.
            if (sourceDir.ToLower().Equals(destDir.ToLower()))
            {
                string assets = "Assets";
                string[] entries = System.IO.Directory.GetFileSystemEntries(destDir);
                foreach (string entry in entries)
                {
                    // Keeps just a subfolder named Assets and the file named destFileName, with
                    // names compared without case; every other folder is deleted recursively and
                    // every other file is deleted. Example: with destFileName book.xps, the
                    // entries Assets, book.xps, Flow and Metadata.xml leave only Assets and
                    // book.xps.
                    if (System.IO.Directory.Exists(entry) && Path.GetFileName(entry).ToLower() != assets.ToLower())
                        System.IO.Directory.Delete(entry, true);
                    else if (System.IO.File.Exists(entry) && Path.GetFileName(entry).ToLower() != destFileName.ToLower())
                        System.IO.File.Delete(entry);
                }
            }
        }

		/// <summary>
		/// Walks every asset in list order and every path in it. What exists is copied into the
		/// temp tree under random names, and each placement is recorded through MapAssetToBlio or
		/// MapVideoToBlio. InitializeComponents must have built the temp tree first, since the
		/// viewer templates are copied from it.
		/// </summary>
		public void CollectAssets() {
            //maintain a collection in the event two html files reference the same asset
            Hashtable assetCollection = new Hashtable();

            // These flags record which kinds of asset succeeded. After the loop they decide which
            // template folders or template files are removed.
            bool videoCollected = false;
            bool slideshowCollected = false;
            bool htmlCollected = false;
            bool iframeCollected = false;

            foreach (Asset asset in Items)
            {
                System.Console.WriteLine("Analyzing " + asset.type + " asset...");

                // Reset per asset, so one slideshow's folder and image list never carry over into
                // the next asset.
                slideShowFolder = "";
                imageRefs = "";

                int i = 0;
                // Total path count, compared with the 1-based counter i to spot the last path of a
                // slideshow given image by image.
                int slideShowLength = asset.path.Length;
                foreach (string file in asset.path) {
                    i++;
                    // For video, url and html types only the first path is used; later paths in
                    // the same asset are skipped.
                    if (i > 1 && (asset.type.ToLower() == "video" || asset.type.ToLower() == "url" || asset.type.ToLower() == "html")) continue;

                    // A url path is a web address rather than a disk path, so it passes without an
                    // existence check. Any other path that is neither a file nor a folder is
                    // skipped with no message.
                    if (File.Exists(file) || Directory.Exists(file) || asset.type.ToLower() == "url") {
                        //the goal is to obfuscate the path to the files in the book package, 
                        //so we will create one unique file name per asset, and use that in the package
                        if (!assetCollection.ContainsKey(file)) {
                            // Each distinct source path gets one random name for the whole run. If
                            // two assets name the same file, the second reuses the name, and the
                            // File.Exists checks below skip the second copy while still adding a
                            // placement entry.
                            assetCollection.Add(file, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
                        }

                        // Type names match without case; a type with no case here produces
                        // nothing.
                        switch (asset.type.ToLower())
                        {
                            case "video":
                                //videos - direct link 
                                try {
                                    // Example: clip.mp4 with random name N is copied to
                                    // VideoAssets\N\N.mp4 and recorded as VideoAssets/N/N.mp4,
                                    // with forward slashes for the package entry.
                                    string destFolderName = assetCollection[file].ToString();
                                    string videoExt = Path.GetExtension(file);
                                    string destFileName = destFolderName + videoExt;
                                    // The copy is skipped when the target already exists from an
                                    // earlier asset with the same source, but the placement is
                                    // still recorded below.
                                    if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\VideoAssets\" + destFolderName + @"\" + destFileName)) {
                                        Directory.CreateDirectory(assetTempDir + @"KNFB\EnhancedContent\VideoAssets\" + destFolderName);
                                        System.IO.File.Copy(file, assetTempDir + @"KNFB\EnhancedContent\VideoAssets\" + destFolderName + @"\" + destFileName, true);
                                    }

                                    // The preview image is optional. When its file is missing,
                                    // CoverImageUri is written as an empty string.
                                    string previewImage = "";
                                    if (File.Exists(asset.previewImage))
                                    {
                                        System.IO.File.Copy(asset.previewImage, assetTempDir + @"KNFB\EnhancedContent\VideoAssets\" + destFolderName + @"\" + Path.GetFileName(asset.previewImage), true);
                                        previewImage = @"VideoAssets/" + destFolderName + @"/" + Path.GetFileName(asset.previewImage);
                                    }

                                    // Recorded only after the copies succeed. An exception
                                    // anywhere in this case leaves the asset without an entry, and
                                    // the loop goes on to the next path.
                                    MapVideoToBlio(asset, @"VideoAssets/" + destFolderName + @"/" + destFileName, previewImage);

                                    videoCollected = true;
                                }
                                catch (Exception ex) { } 
                                break;
                            case "slideshow":
                                //slideshows - images in a folder, utilized by Jquery slideshow library
                                //need to create slide viewer html file, containing link list
                                try {
                                    // containsImages gates only the folder branch; the per-file
                                    // branch below copies whatever path it is given.
                                    bool containsImages = false;
                                    FileAttributes attr = File.GetAttributes(file);
                                    // The existence check above has already passed, so the path is
                                    // either a folder or a file here.
                                    bool isDirectory = (attr & FileAttributes.Directory) == FileAttributes.Directory;
                                    // note that this logic performs wildly differently if <Asset> element for slideshow
                                    // references the directory of a slideshow, or its individual images.  When referencing
                                    // the directory, you can have any number of additional image files from other 
                                    // directories, but using individual image files, all image files must be from the same
                                    // directory
                                    if(isDirectory) {
                                        // Folder form: a folder counts as a slideshow only if at
                                        // least one file directly inside it is an image.
                                        // Subfolders are not checked here.
                                        string destFolderName = assetCollection[file].ToString();
                                        foreach(string imageFile in Directory.GetFiles(file)) {
                                            if (ImageUtility.IsImageFile(imageFile)) {
                                                containsImages = true;
                                            }
                                        }
                                        if (containsImages) {
                                            // The viewer page N.html serves as a marker. If it
                                            // already exists, this folder was built for an earlier
                                            // asset, and only a new placement is added.
                                            if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + destFolderName + ".html")) {
                                                FileUtility.CopyDirectory(file, assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + destFolderName, true);
                                                string folderPath = assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + destFolderName;
                                                // The whole folder is copied, then the
                                                // SlideViewer.html template is copied beside it as
                                                // N.html.
                                                File.Copy(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\SlideViewer.html", assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + destFolderName + ".html", true);
                                                if(Directory.Exists(folderPath)) {
                                                    string[] renameList = Directory.GetFiles(folderPath);
                                                    // Every copied file, image or not, gets a new random
                                                    // name with its extension kept, so the original file
                                                    // names do not appear in the package.
                                                    foreach(string filePath in renameList) {
                                                        File.Move(filePath, Path.GetDirectoryName(filePath) + "\\" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + Path.GetExtension(filePath));
                                                    }
                                                    string[] fileList = Directory.GetFiles(folderPath);
                                                    String imageRefs = "";
                                                    // Builds one anchor per file in the renamed folder,
                                                    // in the order GetFiles returns, with paths relative
                                                    // to the viewer page such as N/abc.jpg. The string
                                                    // then replaces the #IMAGENAMES# placeholder in
                                                    // N.html.
                                                    foreach(string filePath in fileList) {
                                                        imageRefs += "<a href=\"#\"><img src=\"" + destFolderName + "/" + Path.GetFileName(filePath) + "\" title=\"\"/></a>";
                                                    }
                                                    FileUtility.ReplaceInFile(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + destFolderName + ".html", "#IMAGENAMES#", imageRefs);
                                                }
                                            }
                                            // NavigateUri points at the viewer page, not at the
                                            // image folder.
                                            MapAssetToBlio(asset, @"OverlayAssets/Slideshow/" + destFolderName + ".html");
                                            slideshowCollected = true;
                                        }
                                        
                                    } else {
                                        // note that this method doesn't set containsImages to true.  It just copies
                                        // the image.
                                        if (slideShowFolder == "") {
                                            // File form: the first existing path of the asset
                                            // fixes the folder name from that image's random name,
                                            // and the single placement for the whole asset is made
                                            // here.
                                            slideShowFolder = assetCollection[file].ToString();
                                            MapAssetToBlio(asset, @"OverlayAssets/Slideshow/" + slideShowFolder + ".html");
                                            slideshowCollected = true;
                                        }

                                        // The viewer page is created once per folder. Later images
                                        // of the same asset find it and only copy themselves in.
                                        if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + slideShowFolder + ".html")) {
                                            System.IO.Directory.CreateDirectory(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + slideShowFolder);
                                            System.IO.File.Copy(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\SlideViewer.html", assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + slideShowFolder + ".html", true);
                                        }
                                        // Example: images a.jpg and b.png with random names A and
                                        // B go into folder A as A\A.jpg and A\B.png, and imageRefs
                                        // holds anchors for A/A.jpg and then A/B.png.
                                        string destImageBase = assetCollection[file].ToString();
                                        string destImageName = destImageBase + Path.GetExtension(file);
                                        File.Copy(file, assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + slideShowFolder + @"\" + destImageName, true);
                                        imageRefs += "<a href=\"#\"><img src=\"" + slideShowFolder + "/" + destImageName + "\" title=\"\"/></a>";
                                        // The placeholder is filled only when i reaches the
                                        // asset's path count, that is, while handling its last
                                        // path, so all earlier anchors are in imageRefs by then.
                                        if (i == slideShowLength) FileUtility.ReplaceInFile(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\" + slideShowFolder + ".html", "#IMAGENAMES#", imageRefs);
                                    }
                                } catch (Exception ex) { }
                                break;
                            case "url":
                                try {
                                    //websites
                                    string destFilename = assetCollection[file].ToString() + ".html";
                                    // For a web address, HtmlViewer.html is copied to N.html and
                                    // #URL# is set to the address itself.
                                    if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFilename)) {
                                        System.IO.File.Copy(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\HtmlViewer.html", assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFilename, true);
                                        FileUtility.ReplaceInFile(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFilename, "#URL#", file);
                                    }

                                    // The placement is added even when the page already existed,
                                    // so two assets naming the same address share one page but get
                                    // two entries.
                                    MapAssetToBlio(asset, @"OverlayAssets/Html/" + destFilename);
                                    htmlCollected = true;
                                }
                                catch (Exception ex) { } 
                                break;
                            case "embedded html":
                                //websites
                                try
                                {
                                    string destFolderName = assetCollection[file].ToString();
                                    // Only .html and .htm files are used; other extensions are
                                    // passed over without an entry.
                                    if (Path.GetExtension(file).ToLower() == ".html" || Path.GetExtension(file).ToLower() == ".htm")
                                    {
                                        // N.html marks that this file was already exported under
                                        // the same random name.
                                        if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFolderName + ".html"))
                                        {
                                            // If set to true, entire parent folder is exported when html file is referenced. Used to incorportate javascript/css relative references.
                                            if (asset.exportParentFolder != null && asset.exportParentFolder.ToLower() == "true")
                                            {
                                                FileUtility.CopyDirectory(Path.GetDirectoryName(file), assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFolderName, false);
                                            }
                                            else
                                            {
                                                // Without the flag, only the file itself goes into
                                                // folder N.
                                                FileUtility.CopyFile(file, assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFolderName);
                                            }
                                            System.IO.File.Copy(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\HtmlViewer.html", assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFolderName + ".html", true);
                                            // The viewer loads the exported copy by a path
                                            // relative to itself, for example N/index.html.
                                            FileUtility.ReplaceInFile(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\" + destFolderName + ".html", "#URL#", destFolderName + "/" + Path.GetFileName(file));
                                        }

                                        MapAssetToBlio(asset, @"OverlayAssets/Html/" + destFolderName + ".html");
                                        //html totally overlaid 
                                        iframeCollected = true;

                                    }
                                }
                                catch (Exception ex) { }
                                break;
                        }
                    }
                }
            }

            //if no media assets were used, delete the folders we created
            if (!videoCollected && !slideshowCollected && !htmlCollected && !iframeCollected)
            {
                // When nothing was collected, the whole EnhancedContent tree, templates included,
                // is removed so none of it reaches the package.
                System.Console.WriteLine("No assets found!");
                if (Directory.Exists(assetTempDir + @"KNFB\EnhancedContent"))
                    Directory.Delete(assetTempDir + @"KNFB\EnhancedContent", true);
                return;
            }

            // Unused template folders are removed. A used folder keeps its generated pages but
            // loses the raw template file, which served only as a source for copies.
            if (!slideshowCollected)
            {
                if (Directory.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow"))
                    Directory.Delete(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow", true);
            }
            else
            {
                File.Delete(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Slideshow\SlideViewer.html");
            }

            // url and embedded html share the Html folder and HtmlViewer.html, so the folder stays
            // when either kind was collected.
            if (!htmlCollected && !iframeCollected)
            {
                if (Directory.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html"))
                    Directory.Delete(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html", true);
            }
            else
            {
                File.Delete(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Html\HtmlViewer.html");
            }
		}

        /// <summary>
        /// Adds the book files from sourceDir, page thumbnails with a generated page map, and the
        /// whole temp KNFB tree to the package at xpsFile, then copies the result to destDir +
        /// destFileName. CollectAssets must run first for overlay and video content to be included.
        /// </summary>
        public void EmbedDataInBlioPackage(string xpsFile) {
            System.Console.WriteLine("Embedding Metadata in Blio package...");
            //Better to set this very high, more than 90, has been teseted at 96 with 64MB video source and no reject of request
            //Currently set at 90 to agree with parameters for Windows Mobile apps
            long MaxContentLength = 90;

            XpsUtility xpsUtility = new XpsUtility(xpsFile, MaxContentLength);

            int i, j;

            // Calculate spine width (if we have a spine art)
            double spineWidth;
            // The placeholder is filled before Metadata.xml is added below, so the packaged copy
            // carries the width. Without SpineArt.jpg the width stays 1.
            if (File.Exists(sourceDir + @"Metadata.xml")) {
                spineWidth = 1;
                if (File.Exists(sourceDir + @"SpineArt.jpg"))
                    spineWidth = ImageUtility.GetImageWidth(sourceDir + @"SpineArt.jpg");
                FileUtility.ReplaceInFile(sourceDir + @"Metadata.xml", "#SPINEDEPTH#", spineWidth.ToString());
            }

            // Each fixed book file is added only if present, under Documents\1\Other\KNFB, with a
            // content-type Override entry.
            if (File.Exists(sourceDir + @"TableOfContents.xml"))
                xpsUtility.AddFile(sourceDir + @"TableOfContents.xml", @"Documents\1\Other\KNFB\TableOfContents.xml", @"<Override PartName=""/Documents/1/Other/KNFB/TableOfContents.xml"" ContentType=""text/xml"" />");

            if (File.Exists(sourceDir + @"Metadata.xml"))
                xpsUtility.AddFile(sourceDir + @"Metadata.xml", @"Documents\1\Other\KNFB\Metadata.xml", @"<Override PartName=""/Documents/1/Other/KNFB/Metadata.xml"" ContentType=""text/xml"" />");

            if (Directory.Exists(sourceDir + @"Flow")) {
                string[] flowFiles = Directory.GetFiles(sourceDir + @"Flow", "*", SearchOption.AllDirectories);
                foreach(string file in flowFiles) {
                    // thumbs.db files are skipped here and in the KNFB pass below.
                    if (Path.GetFileName(file).ToLower() == "thumbs.db") continue;

                    // Keeps the path from "Flow\" onward. For example, C:\src\Flow\a\b.xml becomes
                    // Flow\a\b.xml. The search starts at the end of sourceDir, so a folder named
                    // Flow above the source folder is passed over. If there were no match,
                    // Substring would throw and the file would be skipped.
                    i = file.Replace('/', '\\').IndexOf(@"Flow\", sourceDir.Length - 1);

                    try {
                        string innerPath = file.Substring(i);
                        xpsUtility.AddFile(file, @"Documents\1\Other\KNFB\" + innerPath, @"");
                    }
                    catch (Exception ex) { }
                }
            }

            if (File.Exists(sourceDir + @"SpineArt.jpg"))
                xpsUtility.AddFile(sourceDir + @"SpineArt.jpg", @"Documents\1\Other\KNFB\SpineArt.jpg", @"<Override PartName=""/Documents/1/Other/KNFB/SpineArt.jpg"" ContentType=""image/jpeg"" />");

            if (File.Exists(sourceDir + @"CoverArt.jpg"))
                xpsUtility.AddFile(sourceDir + @"CoverArt.jpg", @"Documents\1\Other\KNFB\CoverArt.jpg", @"<Override PartName=""/Documents/1/Other/KNFB/CoverArt.jpg"" ContentType=""image/jpeg"" />");

            if (File.Exists(sourceDir + @"BackArt.jpg"))
                xpsUtility.AddFile(sourceDir + @"BackArt.jpg", @"Documents\1\Other\KNFB\BackArt.jpg", @"<Override PartName=""/Documents/1/Other/KNFB/BackArt.jpg"" ContentType=""image/jpeg"" />");


            //Add Thumbnails
            if (Directory.Exists(sourceDir + @"Thumbnails")) {
                // Only entries that ImageUtility accepts as images are counted. numPages becomes
                // the number of thumbnails, and each one is declared image/jpeg whatever its
                // extension.
                string[] files = Directory.GetFileSystemEntries(sourceDir + @"Thumbnails");
                int numPages = 0;
                foreach (string file in files) {
                    if (ImageUtility.IsImageFile(file)) {
                        numPages++;
                        xpsUtility.AddFile(file, @"Documents\1\Metadata\" + Path.GetFileName(file), @"<Override PartName=""/Documents/1/Metadata/" + Path.GetFileName(file) + @""" ContentType=""image/jpeg"" />");
                    }
                }

            // PageNumbers.xml is written only when at least one thumbnail exists, with one Page
            // element per thumbnail. Example: three thumbnails give Index 0, 1, 2 and Folio 1, 2,
            // 3, with WordCount, PageHeight and PageWidth left empty.
            if (numPages > 0) {
                Encoding encodingUTF8 = new UTF8Encoding(false);
                XmlWriterSettings settingsUTF8 = new XmlWriterSettings();
                settingsUTF8.Indent = true;
                settingsUTF8.Encoding = encodingUTF8;

                
                // Written at the root of assetTempDir, outside KNFB, so the KNFB pass below does
                // not add it a second time.
                using (XmlWriter wPageNumbers = XmlWriter.Create(assetTempDir + "PageNumbers.xml", settingsUTF8)) {
                    // UTF-8 without a byte-order mark, with the declaration written explicitly.
                    wPageNumbers.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                    wPageNumbers.WriteStartElement("PageNumberMap");
                    for (int page = 0; page < numPages; page++)
                    {
                        int folio = page + 1;
                        wPageNumbers.WriteStartElement("Page");
                        wPageNumbers.WriteStartAttribute("Index");
                        wPageNumbers.WriteString(page.ToString());
                        wPageNumbers.WriteEndAttribute();
                        wPageNumbers.WriteStartAttribute("Folio");
                        wPageNumbers.WriteString(folio.ToString());
                        wPageNumbers.WriteEndAttribute();
                        wPageNumbers.WriteStartAttribute("WordCount");
                        wPageNumbers.WriteString("");
                        wPageNumbers.WriteEndAttribute();
                        wPageNumbers.WriteStartAttribute("PageHeight");
                        wPageNumbers.WriteString("");
                        wPageNumbers.WriteEndAttribute();
                        wPageNumbers.WriteStartAttribute("PageWidth");
                        wPageNumbers.WriteString("");
                        wPageNumbers.WriteEndAttribute();
                        wPageNumbers.WriteEndElement();
                    }
                    wPageNumbers.Flush();
                    wPageNumbers.Close();
                }

                xpsUtility.AddFile(assetTempDir + "PageNumbers.xml", @"Documents\1\Other\KNFB\PageNumbers.xml", "");
            }
            }
                

                //Add focus title content xml and assets
                if (Directory.Exists(assetTempDir + @"KNFB")) {
                    // Every file under the temp KNFB tree goes into the package with its relative
                    // path kept. That covers generated pages, copied assets, the overlay and video
                    // XML, and the remaining templates.
                    string[] contentFiles = Directory.GetFiles(assetTempDir + @"KNFB", "*", SearchOption.AllDirectories);
                    foreach (string file in contentFiles) {
                        if (Path.GetFileName(file).ToLower() == "thumbs.db") continue;
                        // Example: the temp file KNFB\EnhancedContent\VideoContent.xml is placed
                        // at Documents\1\Other\KNFB\EnhancedContent\VideoContent.xml. A path with
                        // no KNFB\ in it makes Substring throw, and that file is skipped.
                        j = file.Replace('/', '\\').IndexOf(@"KNFB\");
                        try {
                            string innerPath = file.Substring(j);
                            // Each file's extension is passed to RegisterFileType before the file
                            // is added with an empty Override argument.
                            xpsUtility.RegisterFileType(Path.GetExtension(file).TrimStart('.'));
                            xpsUtility.AddFile(file, @"Documents\1\Other\" + innerPath, "");
                        }
                        catch (Exception ex) { }
                    }
                }
                
                // this is necessary in some cases to prevent generating corrupt packages.
                // we don't know under what circumstances this adds a benefit, but it doesn't cost
                // us much, so we might as well do it just to be sure
                xpsUtility.RegisterFileType("xml");
                xpsUtility.RegisterFileType("jpg");
                xpsUtility.RegisterFileType("jpeg");
                xpsUtility.RegisterFileType("png");

                // Writes the queued parts and the converted images into the package.
                xpsUtility.CompressXps();

                //if we are not writing over the source outputted by the packager
                //copy the source output to the destination directory and work with that
                //we want to have the package complete before we copy it to the web server CMS
                if (!xpsFile.ToLower().Equals(destDir.ToLower() + destFileName.ToLower()))
                    File.Copy(xpsFile, destDir + destFileName, true);
        }

        // this only works when the zoom value in the XL document is set to 133.x
        private void MapAssetToBlio(Asset theAsset, string assetPath) {
            // Appends one EnhancedOverlayinfo entry for the asset to OverlayContent.xml, creating
            // the file on first use. Scale is fixed at 1 and offset at 0 for every entry.
            string xScale = "1";
            string yScale = "1";
            string xOffset = "0.0";
            string yOffset = "0.0";

            // pageIndex is 1-based in the asset and 0-based in the output. "5" gives 4, while "0",
            // "1", a negative value or text that does not parse all give 0.
            uint iPageNo = 0;
            uint.TryParse(theAsset.pageIndex, out iPageNo);
            if (iPageNo >= 1)
                --iPageNo;

            double left = 0.0;
            double.TryParse(theAsset.x, out left);
            double top = 0.0;
            double.TryParse(theAsset.y, out top);
            // Positions and sizes are multiplied by 4/3 and rounded to whole numbers: x = 72 gives
            // 96, and x = 10 gives 13.33, rounded to 13. Values that do not parse stay 0.
            left = Math.Round(left * (4.0/3.0));
            top = Math.Round(top * (4.0/3.0));

            double width = 0.0;
            double.TryParse(theAsset.width, out width);
            double displayRegionWidth = Math.Round(width * (4.0 / 3.0));

            double height = 0.0;
            double.TryParse(theAsset.height, out height);
            double displayRegionHeight = Math.Round(height * (4.0 / 3.0));


            // Holds the new entry's ID, which is the count of entries already in the file, so IDs
            // run 0, 1, 2 in append order.
            string sNumOverlays = "";

            UTF8Encoding encodingUTF8 = new UTF8Encoding(false);
            // First entry: the file is written from scratch with the root, the list element and
            // this one entry, with ID 0.
            if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayContent.xml")) {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = encodingUTF8;

                using (XmlWriter w = XmlWriter.Create(assetTempDir + @"KNFB\EnhancedContent\OverlayContent.xml", settings)) {
                    w.WriteProcessingInstruction("xml", "version=\"1.0\"");
                    w.WriteStartElement("EnhancedOverlayinfos");
                    w.WriteStartElement("EnhancedOverlayinfoList");
                    w.WriteStartElement("EnhancedOverlayinfo");
                    w.WriteStartAttribute("PageNo");
                    w.WriteString(iPageNo.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionLeft");
                    w.WriteString(left.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionTop");
                    w.WriteString(top.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionWidth");
                    w.WriteString(displayRegionWidth.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionHeight");
                    w.WriteString(displayRegionHeight.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("ContentScaleX");
                    w.WriteString(xScale);
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("ContentScaleY");
                    w.WriteString(yScale);
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("ContentOffsetX");
                    w.WriteString(xOffset);
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("ContentOffsetY");
                    w.WriteString(yOffset);
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("NavigateUri");
                    w.WriteString(assetPath);
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("ControlType");
                    w.WriteString(@"WebBrowser");
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("EnhancedOverlayinfoID");
                    w.WriteString("0");
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("VisualState");
                    w.WriteString(@"Visible");
                    w.WriteEndAttribute();
                    w.Flush();
                    w.Close();
                }
            } else {
                //load xml and append to bottom
                XmlDocument doc = new XmlDocument();
                doc.Load(assetTempDir + @"KNFB\EnhancedContent\OverlayContent.xml");
                sNumOverlays = doc.GetElementsByTagName("EnhancedOverlayinfo").Count.ToString();

                XmlElement assetElement = doc.CreateElement(@"EnhancedOverlayinfo");
                XmlAttribute pageNoAttrib = doc.CreateAttribute(@"PageNo");
                pageNoAttrib.InnerText = iPageNo.ToString();
                assetElement.Attributes.Append(pageNoAttrib);

                XmlAttribute displayRegionLeftAttrib = doc.CreateAttribute("DisplayRegionLeft");
                displayRegionLeftAttrib.InnerText = left.ToString();
                assetElement.Attributes.Append(displayRegionLeftAttrib);

                XmlAttribute displayRegionTopAttrib = doc.CreateAttribute("DisplayRegionTop");
                displayRegionTopAttrib.InnerText = top.ToString();
                assetElement.Attributes.Append(displayRegionTopAttrib);

                XmlAttribute displayRegionWidthAttrib = doc.CreateAttribute("DisplayRegionWidth");
                displayRegionWidthAttrib.InnerText = displayRegionWidth.ToString();
                assetElement.Attributes.Append(displayRegionWidthAttrib);
                
                XmlAttribute displayRegionHeightAttrib = doc.CreateAttribute("DisplayRegionHeight");
                displayRegionHeightAttrib.InnerText = displayRegionHeight.ToString();
                assetElement.Attributes.Append(displayRegionHeightAttrib);

                XmlAttribute contentScaleXAttrib = doc.CreateAttribute("ContentScaleX");
                contentScaleXAttrib.InnerText = xScale;
                assetElement.Attributes.Append(contentScaleXAttrib);

                XmlAttribute contentScaleYAttrib = doc.CreateAttribute("ContentScaleY");
                contentScaleYAttrib.InnerText = yScale;
                assetElement.Attributes.Append(contentScaleYAttrib);

                XmlAttribute contentOffsetXAttrib = doc.CreateAttribute("ContentOffsetX");
                contentOffsetXAttrib.InnerText = xOffset;
                assetElement.Attributes.Append(contentOffsetXAttrib);

                XmlAttribute contentOffsetYAttrib = doc.CreateAttribute("ContentOffsetY");
                contentOffsetYAttrib.InnerText = yOffset;
                assetElement.Attributes.Append(contentOffsetYAttrib);

                XmlAttribute navigateUriAttrib = doc.CreateAttribute("NavigateUri");
                navigateUriAttrib.InnerText = assetPath;
                assetElement.Attributes.Append(navigateUriAttrib);

                XmlAttribute controlTypeAttrib = doc.CreateAttribute("ControlType");
                controlTypeAttrib.InnerText = "WebBrowser";
                assetElement.Attributes.Append(controlTypeAttrib);

                XmlAttribute enhancedOverlayinfoIDAttrib = doc.CreateAttribute("EnhancedOverlayinfoID");
                enhancedOverlayinfoIDAttrib.InnerText = sNumOverlays;
                assetElement.Attributes.Append(enhancedOverlayinfoIDAttrib);

                XmlAttribute visualStateAttrib = doc.CreateAttribute("VisualState");
                visualStateAttrib.InnerText = "Visible";
                assetElement.Attributes.Append(visualStateAttrib);
                
                // The root's first child is the list element written in the first branch. Load
                // drops indentation whitespace by default, so no text node comes before it.
                doc.DocumentElement.FirstChild.AppendChild(assetElement);
                
                // The whole file is rewritten each time, again as indented UTF-8 without a
                // byte-order mark.
                XmlTextWriter tw = new XmlTextWriter(assetTempDir + @"KNFB\EnhancedContent\OverlayContent.xml", encodingUTF8);
                tw.Formatting = System.Xml.Formatting.Indented;
                doc.Save(tw);

                tw.Flush();
                tw.Close();

            }
        }

        // this only works when the zoom value in the XL document is set to 133.x
        private void MapVideoToBlio(Asset theAsset, string assetPath, string previewImage) {
            // Same page and geometry conversion as MapAssetToBlio, but entries go to
            // VideoContent.xml as Videoinfo elements. They use the attribute Page instead of
            // PageNo, add an optional CoverImageUri, and have no scale, offset, control type or
            // visual state.
            uint iPageNo = 0;
            uint.TryParse(theAsset.pageIndex, out iPageNo);
            if (iPageNo >= 1)
                --iPageNo;

            double left = 0.0;
            double.TryParse(theAsset.x, out left);
            double top = 0.0;
            double.TryParse(theAsset.y, out top);
            left = Math.Round(left * (4.0 / 3.0));
            top = Math.Round(top * (4.0 / 3.0));

            double width = 0.0;
            double.TryParse(theAsset.width, out width);
            double displayRegionWidth = Math.Round(width * (4.0 / 3.0));

            double height = 0.0;
            double.TryParse(theAsset.height, out height);
            double displayRegionHeight = Math.Round(height * (4.0 / 3.0));


            // The ID is the count of Videoinfo entries already present, kept apart from the
            // overlay IDs, so videos and overlays each start at 0.
            string sNumOverlays = "";

            UTF8Encoding encodingUTF8 = new UTF8Encoding(false);
            // Only the video case calls this method, so VideoContent.xml exists only when at least
            // one video was recorded.
            if (!File.Exists(assetTempDir + @"KNFB\EnhancedContent\VideoContent.xml")) {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = encodingUTF8;

                using (XmlWriter w = XmlWriter.Create(assetTempDir + @"KNFB\EnhancedContent\VideoContent.xml", settings)) {
                    w.WriteProcessingInstruction("xml", "version=\"1.0\"");
                    w.WriteStartElement("Videoinfos");
                    w.WriteStartElement("VideoinfosList");
                    w.WriteStartElement("Videoinfo");
                    w.WriteStartAttribute("Page");
                    w.WriteString(iPageNo.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionLeft");
                    w.WriteString(left.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionTop");
                    w.WriteString(top.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionWidth");
                    w.WriteString(displayRegionWidth.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("DisplayRegionHeight");
                    w.WriteString(displayRegionHeight.ToString());
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("NavigateUri");
                    w.WriteString(assetPath);
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("VideoinfoID");
                    w.WriteString("0");
                    w.WriteEndAttribute();
                    w.WriteStartAttribute("CoverImageUri");
                    w.WriteString(previewImage);
                    w.WriteEndAttribute();
                    w.Flush();
                    w.Close();
                }
            } else {
                //load xml and append to bottom
                XmlDocument doc = new XmlDocument();
                doc.Load(assetTempDir + @"KNFB\EnhancedContent\VideoContent.xml");
                sNumOverlays = doc.GetElementsByTagName("Videoinfo").Count.ToString();

                XmlElement assetElement = doc.CreateElement(@"Videoinfo");
                XmlAttribute pageNoAttrib = doc.CreateAttribute(@"Page");
                pageNoAttrib.InnerText = iPageNo.ToString();
                assetElement.Attributes.Append(pageNoAttrib);

                XmlAttribute displayRegionLeftAttrib = doc.CreateAttribute("DisplayRegionLeft");
                displayRegionLeftAttrib.InnerText = left.ToString();
                assetElement.Attributes.Append(displayRegionLeftAttrib);

                XmlAttribute displayRegionTopAttrib = doc.CreateAttribute("DisplayRegionTop");
                displayRegionTopAttrib.InnerText = top.ToString();
                assetElement.Attributes.Append(displayRegionTopAttrib);

                XmlAttribute displayRegionWidthAttrib = doc.CreateAttribute("DisplayRegionWidth");
                displayRegionWidthAttrib.InnerText = displayRegionWidth.ToString();
                assetElement.Attributes.Append(displayRegionWidthAttrib);

                XmlAttribute displayRegionHeightAttrib = doc.CreateAttribute("DisplayRegionHeight");
                displayRegionHeightAttrib.InnerText = displayRegionHeight.ToString();
                assetElement.Attributes.Append(displayRegionHeightAttrib);

                XmlAttribute navigateUriAttrib = doc.CreateAttribute("NavigateUri");
                navigateUriAttrib.InnerText = assetPath;
                assetElement.Attributes.Append(navigateUriAttrib);

                XmlAttribute enhancedOverlayinfoIDAttrib = doc.CreateAttribute("VideoinfoID");
                enhancedOverlayinfoIDAttrib.InnerText = sNumOverlays;
                assetElement.Attributes.Append(enhancedOverlayinfoIDAttrib);

                XmlAttribute coverImageUriAttrib = doc.CreateAttribute("CoverImageUri");
                coverImageUriAttrib.InnerText = previewImage;
                assetElement.Attributes.Append(coverImageUriAttrib);

                // Appended to the root's first child, the VideoinfosList element from the first
                // write.
                doc.DocumentElement.FirstChild.AppendChild(assetElement);

                XmlTextWriter tw = new XmlTextWriter(assetTempDir + @"KNFB\EnhancedContent\VideoContent.xml", encodingUTF8);
                tw.Formatting = System.Xml.Formatting.Indented;
                doc.Save(tw);

                tw.Flush();
                tw.Close();

            }
        }

        /// <summary>
        /// Rebuilds the temp tree. It returns CANNOTDELETE if the old base folder cannot be
        /// removed, NOTEMPLATES if the Templates folder is absent, and CANNOTWRITE if folder
        /// creation or the copy of the templates fails.
        /// </summary>
        private uint SetupAssetTempDir()
        {
            // Removing the base folder clears every run folder under it, not just this run's,
            // before the new one is made.
            if (Directory.Exists(baseTempDir)) {
                try {
                    FileUtility.DeleteDirectory(baseTempDir);
                }
                catch (Exception ex) {
                    return (uint)Packager.ERROR_CODES.ERROR_TEMPDIR_CANNOTDELETE;
                }
            }

            try {
                // CreateDirectory makes all missing parent folders, so this also creates
                // assetTempDir and KNFB\EnhancedContent.
                Directory.CreateDirectory(assetTempDir + @"KNFB\EnhancedContent\VideoAssets");
                Directory.CreateDirectory(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets");
                // The Templates folder's contents land directly in OverlayAssets. CollectAssets
                // later copies Slideshow\SlideViewer.html and Html\HtmlViewer.html from there, so
                // those files must come from Templates.
                if (Directory.Exists(appDir + "Templates")) {
                    try {
                        FileUtility.CopyDirectory(appDir + "Templates", assetTempDir + @"KNFB\EnhancedContent\OverlayAssets", false);
                        //no need to package ePub and Video viewer
                        if (Directory.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\ePub"))
                            Directory.Delete(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\ePub", true);
                        if (Directory.Exists(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Video"))
                            Directory.Delete(assetTempDir + @"KNFB\EnhancedContent\OverlayAssets\Video", true);
                    }
                    catch (Exception ex) {
                        // A failed template copy is logged and reported, since every url and
                        // slideshow asset is built from these templates.
                        System.Console.Error.WriteLine(ex.Message);
                        return (uint)Packager.ERROR_CODES.ERROR_TEMPDIR_CANNOTWRITE;
                    }
                }
                else return (uint)Packager.ERROR_CODES.ERROR_TEMPDIR_NOTEMPLATES;
            }
            catch (Exception ex) {
                return (uint)Packager.ERROR_CODES.ERROR_TEMPDIR_CANNOTWRITE;
            }

            return (uint)Packager.ERROR_CODES.ERROR_OK;
        }

        /// <summary>
        /// Called last by DeleteComponents; a missing base folder is not an error.
        /// </summary>
        private void TearDownAssetTempDir()
        {
            if (Directory.Exists(baseTempDir))
                FileUtility.DeleteDirectory(baseTempDir);
        }

        /// <summary>
        /// Copies from the current position of source to its end in 4096-byte chunks. Neither
        /// stream is closed or rewound.
        /// </summary>
        private static void CopyStream(System.IO.Stream source, System.IO.Stream target) {
            byte[] buf = new byte[4096];
            int len;
            // Read returns 0 only at the end of the stream, so a short read just writes fewer
            // bytes and the loop goes round again.
            while ((len = source.Read(buf, 0, 4096)) > 0)
                target.Write(buf, 0, len);
        }
	}
}

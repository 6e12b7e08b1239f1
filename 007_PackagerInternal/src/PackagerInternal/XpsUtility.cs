/*
 * Shrinks an XPS package in place by converting its TIFF resources to JPEG, or all of them to PNG
 * when any TIFF carries a given property, and can add extra files with their content types.
 * CompressXps fixes the order: extract content types, resources and first-document pages to a temp
 * folder; convert images; rewrite names and MIME types in the extracted XML; remove the old zip
 * entries; then add the rewritten files uncompressed, plus parts queued by AddFile. State lives in
 * static fields that every instance shares and that each constructor mostly resets.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using PackageHelper;
using System.Text.RegularExpressions;
using System.Text;

namespace PackagerInternal
{
    public class XpsUtility
    {
        /// <summary>
        /// Entry names of the package, keyed by their position in the central directory counted
        /// from 0. AddFile reads it to skip names that are already present.
        /// </summary>
        static Dictionary<uint, string> zipEntries = null;
        /// <summary>
        /// Maps each old resource file name to its converted name, e.g. a.tif to a.jpg.
        /// ConvertResources fills it, and RenameImageReferences applies it as text replacements.
        /// </summary>
        static Dictionary<string, string> imagesConverted = null;
        /// <summary>
        /// Extensions chosen through RegisterFileType, with their MIME types.
        /// AddPartInfoToContentTypesXml writes these as Default entries.
        /// </summary>
        static Dictionary<string, string> registeredFileTypes = null;
        /// <summary>
        /// Known extension-to-MIME table. Keys are lower-case with no dot, and lookups are
        /// case-sensitive.
        /// </summary>
        static Dictionary<string, string> defaultFileTypeList = null;

        /// <summary>
        /// Maps each local file path to its name inside the zip. AddFile queues entries here, and
        /// AddLatestFilesToZip writes them last.
        /// </summary>
        static Dictionary<string, string> packageParts = null;

        /// <summary>
        /// Only ever set to true, and the constructor does not reset it. While it is true, every
        /// TIFF is converted to PNG instead of JPEG.
        /// </summary>
        private static bool someImageHasAlpha = false;
        /// <summary>
        /// Makes the default type table be built once per process rather than once per instance.
        /// </summary>
        private static bool isListFilled = false;

        /// <summary>
        /// JPEG Quality value handed to ImageUtility.ConvertTiffToJpeg.
        /// </summary>
        private static long compressionLevel = 0L;

        /// <summary>
        /// System temp path, which ends in a separator, so the work folder is tempDir followed by
        /// BlioTemp\xpsTemp\.
        /// </summary>
        public static string tempDir;

        private static string xpsFile = "";

        private static void FillDefaultFileTypeList()
        {
            defaultFileTypeList = new Dictionary<string, string>();

            defaultFileTypeList.Add("js", "application/javascript");
            defaultFileTypeList.Add("zip", "application/zip");
            defaultFileTypeList.Add("swf", "application/x-shockwave-flash");
            defaultFileTypeList.Add("xhtml", "application/xhtml+xml");
            defaultFileTypeList.Add("pdf", "application/pdf");
            defaultFileTypeList.Add("jpg", "image/jpeg");
            defaultFileTypeList.Add("jpeg", "image/jpeg");
            defaultFileTypeList.Add("png", "image/png");
            defaultFileTypeList.Add("gif", "image/gif");
            defaultFileTypeList.Add("bmp", "image/x-ms-bmp");
            defaultFileTypeList.Add("svg", "image/svg+xml");
            defaultFileTypeList.Add("tiff", "image/tiff");
            defaultFileTypeList.Add("htm", "text/html");
            defaultFileTypeList.Add("html", "text/html");
            defaultFileTypeList.Add("xml", "text/xml");
            defaultFileTypeList.Add("css", "text/css");
            defaultFileTypeList.Add("mp4", "video/mp4");
            defaultFileTypeList.Add("mpeg", "video/mpeg");

            isListFilled = true;
        }

        /// <summary>
        /// Registers an extension only if the default table knows it and it is not registered yet.
        /// For example, png adds image/png, while PNG or an unknown extension is ignored. The
        /// constructor must have run first, because it creates registeredFileTypes.
        /// </summary>
        public void RegisterFileType(string fileExtension)
        {
            if (!registeredFileTypes.ContainsKey(fileExtension) && defaultFileTypeList.ContainsKey(fileExtension))
            {
                string mimeType = "";
                if (defaultFileTypeList.TryGetValue(fileExtension, out mimeType))
                    registeredFileTypes.Add(fileExtension, mimeType);
            }
        }

        /// <summary>
        /// Points the shared static state at a new package: temp path, source file, quality and
        /// fresh dictionaries. A second instance therefore replaces what the first one held.
        /// </summary>
        public XpsUtility(string xpsFilePath, long compression)
        {
            tempDir = Path.GetTempPath();

            xpsFile = xpsFilePath;
            compressionLevel = compression;

            zipEntries = new Dictionary<uint, string>();
            imagesConverted = new Dictionary<string, string>();
            registeredFileTypes = new Dictionary<string, string>();
            packageParts = new Dictionary<string, string>();

            if (!isListFilled)
                FillDefaultFileTypeList();
        }

        /// <summary>
        /// Numbers the entries from 0 in central directory order. Errors are only logged, so
        /// CompressXps carries on after a failure here.
        /// </summary>
        private void GetZipEntries()
        {
            try
            {
                Console.WriteLine("1. Reading xps data...");

                ZipStorer zip = ZipStorer.Open(xpsFile, FileAccess.Read);
                List<ZipStorer.ZipFileEntry> dir = zip.ReadCentralDir();
                zip.EncodeUTF8 = true;

                zipEntries = new Dictionary<uint, string>();
                int count = 0;
                foreach (ZipStorer.ZipFileEntry entry in dir)
                {
                    zipEntries.Add((uint)count, entry.FilenameInZip);
                    count++;
                }

                zip.Close();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                Console.WriteLine("Unable to open package!");
            }
        }

        /// <summary>
        /// Empties the work folder, then extracts every entry whose name contains, in any letter
        /// case, [Content_Types].xml, Resources/ or Documents/1/Pages/.
        /// </summary>
        private void ExtractResources()
        {
            try
            {
                Console.WriteLine("2. Extracting resources...");

                ZipStorer zip = ZipStorer.Open(xpsFile, FileAccess.Read);
                List<ZipStorer.ZipFileEntry> dir = zip.ReadCentralDir();
                zip.EncodeUTF8 = true;

                zipEntries = new Dictionary<uint, string>();

                // Work folder shared by all later steps. Deleting a leftover copy keeps files from
                // an earlier run out of the entries that are re-added later.
                string extractDir = tempDir + "BlioTemp\\xpsTemp\\";
                if (Directory.Exists(extractDir))
                    FileUtility.DeleteDirectory(extractDir);

                foreach (ZipStorer.ZipFileEntry entry in dir)
                {
                    // An entry whose name climbs out with .. segments, such as ../x.xml, resolves
                    // outside the work folder and is skipped rather than written.
                    if (!IsInsideFolder(extractDir + entry.FilenameInZip, extractDir))
                    {
                        Console.WriteLine("Skipping entry outside extraction folder: " + entry.FilenameInZip);
                        continue;
                    }

                    if (entry.FilenameInZip.ToLower().Contains("[Content_Types].xml".ToLower()))
                    {
                        zip.ExtractFile(entry, tempDir + "BlioTemp\\xpsTemp\\" + entry.FilenameInZip);
                    }

                    if (entry.FilenameInZip.ToLower().Contains("Resources/".ToLower()))
                    {
                        zip.ExtractFile(entry, tempDir + "BlioTemp\\xpsTemp\\" + entry.FilenameInZip);
                    }

                    if (entry.FilenameInZip.ToLower().Contains("Documents/1/Pages/".ToLower()))
                    {
                        zip.ExtractFile(entry, tempDir + "BlioTemp\\xpsTemp\\" + entry.FilenameInZip);
                    }
                }

                zip.Close();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                Console.WriteLine("Unable to open package!");
                // Passed on, so that CompressXps stops before any entry of the package is deleted.
                throw;
            }
        }

        /// <summary>
        /// Compares full paths, ignoring case. Example: folder C:\T\xpsTemp\ and path
        /// C:\T\xpsTemp\..\x.xml resolve to C:\T\xpsTemp\ and C:\T\x.xml, so the result is false.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string fullFolder = Path.GetFullPath(folder);
            // The trailing separator keeps a sibling folder such as C:\T\xpsTempOld from passing
            // the prefix test.
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullFolder += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Must run before ConvertResources, because one flag chooses the output format for every
        /// TIFF: a single TIFF with property 0x152 sends them all to PNG. Only files directly
        /// inside Resources are checked.
        /// </summary>
        private void CheckIfAnyImageHasAlpha()
        {
            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\Resources"))
            {
                string[] images = (string[])Directory.GetFileSystemEntries(tempDir + "BlioTemp\\xpsTemp\\Resources");

                foreach (string filePath in images)
                {
                    if (ImageUtility.IsTiffFile(filePath))
                    {
                        if (ImageUtility.HasAlpha(filePath))
                            someImageHasAlpha = true;
                    }
                }
            }
        }

        /// <summary>
        /// Converts each TIFF directly inside Resources, records its old and new file names, and
        /// deletes the original. Example: a.tif becomes a.jpg beside it, and imagesConverted gets
        /// a.tif mapped to a.jpg. If conversion fails, the TIFF stays and no mapping is kept, so
        /// references to it are left alone.
        /// </summary>
        private void ConvertResources()
        {
            Console.WriteLine("3. Compressing resources...");

            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\Resources"))
            {
                string[] images = (string[])Directory.GetFileSystemEntries(tempDir + "BlioTemp\\xpsTemp\\Resources");

                foreach (string filePath in images)
                {
                    if (ImageUtility.IsTiffFile(filePath))
                    {
                        if (someImageHasAlpha)
                        {
                            string newPngImagePath = Path.GetDirectoryName(filePath) + @"\" + Path.GetFileNameWithoutExtension(filePath) + ".png";

                            if (ImageUtility.ConvertTiffToPng(filePath, newPngImagePath))
                            {
                                // Keyed by file name only; names within one folder are unique, so
                                // Add does not meet a duplicate here.
                                imagesConverted.Add(Path.GetFileName(filePath), Path.GetFileName(newPngImagePath));

                                try
                                {
                                    // A failed delete is only logged. The TIFF then stays in
                                    // Resources, so AddLatestFilesToZip packs it alongside the new
                                    // file.
                                    File.Delete(filePath);
                                }
                                catch (Exception) { Console.WriteLine("Failed to delete: " + filePath); }
                            }
                        }
                        else
                        {
                            string newJpegImagePath = Path.GetDirectoryName(filePath) + @"\" + Path.GetFileNameWithoutExtension(filePath) + ".jpg";

                            if (ImageUtility.ConvertTiffToJpeg(filePath, newJpegImagePath, compressionLevel))
                            {
                                imagesConverted.Add(Path.GetFileName(filePath), Path.GetFileName(newJpegImagePath));

                                try
                                {
                                    File.Delete(filePath);
                                }
                                catch (Exception) { Console.WriteLine("Failed to delete: " + filePath); }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the name mapping to the content types part and to every file under
        /// Documents/1/Pages. In the content types it also swaps the image/tiff MIME type for the
        /// chosen output type.
        /// </summary>
        private void RenameImageReferences()
        {
            Console.WriteLine("4. Modifying xps mappings...");

            UTF8Encoding noBomEncoding;

            // In an interleaved package "[Content_Types].xml" is a folder of pieces, otherwise a
            // single file; each piece, or the one file, is updated.
            string contentTypes = tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml";
            if (Directory.Exists(contentTypes) || File.Exists(contentTypes))
            {
                noBomEncoding = new UTF8Encoding(false);
                string[] data = File.Exists(contentTypes) ? new string[] { contentTypes } : Directory.GetFileSystemEntries(contentTypes);

                foreach (string filePath in data)
                {
                    StreamReader sr = new StreamReader(filePath, noBomEncoding);
                    string content = sr.ReadToEnd();
                    sr.Close();

                    string oldTextToFind;
                    string newTextToFind;

                    foreach (KeyValuePair<string, string> keyValue in imagesConverted)
                    {
                        oldTextToFind = keyValue.Key;
                        newTextToFind = keyValue.Value;

                        // The file names are matched literally. A name that is a prefix of another
                        // name also matches inside the longer name.
                        content = Regex.Replace(content, Regex.Escape(oldTextToFind), newTextToFind);
                    }

                    // A single replacement fits because ConvertResources used one format for every
                    // TIFF.
                    if (someImageHasAlpha)
                        content = Regex.Replace(content, "image/tiff", "image/png");
                    else
                        content = Regex.Replace(content, "image/tiff", "image/jpeg");


                    StreamWriter sw = new StreamWriter(filePath, false, noBomEncoding);
                    sw.Write(content);
                    sw.Close();
                }
            }

            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\Documents\\1\\Pages"))
            {
                noBomEncoding = new UTF8Encoding(false);
                // All subfolders are included, so the relationship files under _rels are rewritten
                // as well.
                string[] docPageData = Directory.GetFiles(tempDir + "BlioTemp\\xpsTemp\\Documents\\1\\Pages", "*", SearchOption.AllDirectories);

                foreach (string filePath in docPageData)
                {
                    StreamReader sr = new StreamReader(filePath, noBomEncoding);
                    string content = sr.ReadToEnd();
                    sr.Close();

                    string oldTextToFind;
                    string newTextToFind;

                    foreach (KeyValuePair<string, string> keyValue in imagesConverted)
                    {
                        oldTextToFind = keyValue.Key;
                        newTextToFind = keyValue.Value;

                        content = Regex.Replace(content, Regex.Escape(oldTextToFind), newTextToFind);
                    }
         

                    StreamWriter sw = new StreamWriter(filePath, false, noBomEncoding);
                    sw.Write(content);
                    sw.Close();
                }
            }

        }

        /// <summary>
        /// Removes exactly the parts that AddLatestFilesToZip re-adds, so the order of these steps
        /// matters. This prefix test ignores case, as the one used for extraction does.
        /// </summary>
        private void DeleteExistingZipEntries()
        {
            Console.WriteLine("5. Deleting old resources from xps...");

            ZipStorer storer = ZipStorer.Open(xpsFile, FileAccess.Write);
            storer.EncodeUTF8 = true;
            List<ZipStorer.ZipFileEntry> entries = storer.ReadCentralDir();
            List<ZipStorer.ZipFileEntry> entriesToDelete = new List<ZipStorer.ZipFileEntry>();

            foreach (ZipStorer.ZipFileEntry entry in entries)
            {
                if (entry.FilenameInZip.StartsWith("[Content_Types].xml", StringComparison.OrdinalIgnoreCase))
                {
                    entriesToDelete.Add(entry);
                }


                if (entry.FilenameInZip.StartsWith("Resources/", StringComparison.OrdinalIgnoreCase))
                {
                    entriesToDelete.Add(entry);
                }

                if (entry.FilenameInZip.StartsWith("Documents/1/Pages/", StringComparison.OrdinalIgnoreCase))
                {
                    entriesToDelete.Add(entry);
                }
            }

            // Entries are collected first and removed in one call, rather than while the central
            // directory list is being enumerated.
            ZipStorer.RemoveEntries(ref storer, entriesToDelete);
            storer.Close();
        }

        /// <summary>
        /// Writes the work folder back into the package with Store compression, under the same zip
        /// names the deleted entries had. Pages and Pages/_rels are added separately because each
        /// pass takes only top-level files.
        /// </summary>
        private void AddLatestFilesToZip()
        {
            Console.WriteLine("6. Adding latest resources to xps...");

            ZipStorer storer = ZipStorer.Open(xpsFile, FileAccess.Write);
            storer.EncodeUTF8 = true;


            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml"))
            {
                string[] files = (string[])Directory.GetFileSystemEntries(tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml");

                foreach (string filePath in files)
                {
                    // Each piece goes back under the folder name, e.g.
                    // [Content_Types].xml/[1].last.piece.
                    storer.AddFile(ZipStorer.Compression.Store, filePath, @"[Content_Types].xml/" + Path.GetFileName(filePath), "");
                }
            }
            else if (File.Exists(tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml"))
            {
                // A single-file content types part goes back under its own name.
                storer.AddFile(ZipStorer.Compression.Store, tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml", @"[Content_Types].xml", "");
            }


            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\Resources"))
            {
                string[] files = (string[])Directory.GetFileSystemEntries(tempDir + "BlioTemp\\xpsTemp\\Resources");

                foreach (string filePath in files)
                {
                    storer.AddFile(ZipStorer.Compression.Store, filePath, @"Resources/" + Path.GetFileName(filePath), "");
                }
            }

            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\Documents\\1\\Pages"))
            {
                string[] files = (string[])Directory.GetFiles(tempDir + "BlioTemp\\xpsTemp\\Documents\\1\\Pages", "*", SearchOption.TopDirectoryOnly);

                foreach (string filePath in files)
                {
                    storer.AddFile(ZipStorer.Compression.Store, filePath, @"Documents/1/Pages/" + Path.GetFileName(filePath), "");
                }
            }

            if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\Documents\\1\\Pages\\_rels"))
            {
                string[] files = (string[])Directory.GetFiles(tempDir + "BlioTemp\\xpsTemp\\Documents\\1\\Pages\\_rels", "*", SearchOption.TopDirectoryOnly);

                foreach (string filePath in files)
                {
                    storer.AddFile(ZipStorer.Compression.Store, filePath, @"Documents/1/Pages/_rels/" + Path.GetFileName(filePath), "");
                }
            }

            // Extra parts are added last. A part that fails to add is skipped, and the rest
            // continue.
            foreach (KeyValuePair<string, string> keyValue in packageParts)
            {
                try
                {
                    string filePath = keyValue.Key;
                    string filePathInZip = keyValue.Value;
                    storer.AddFile(ZipStorer.Compression.Store, filePath, filePathInZip, "");
                }
                catch (Exception)
                {

                }
            }

            storer.Close();
        }

        /// <summary>
        /// Runs only when AddFile has queued a part. In an interleaved package it renames the last
        /// piece [n].last.piece to [n+1].last.piece and writes a new [n].piece holding one Default
        /// line per registered type. For a single file it inserts the missing Default entries
        /// before &lt;/Types&gt;. Must run after the old entries are deleted and before
        /// AddLatestFilesToZip uploads the folder.
        /// </summary>
        private void AddPartInfoToContentTypesXml()
        {
            if (packageParts != null && packageParts.Count > 0)
            {
                // Group 1 captures the piece number. The pattern is tested against the whole path,
                // not just the file name.
                string last_piece_search_text = @"\[(\d+)\]\.last\.piece";
                string new_piece_text = "";
                string new_last_piece_text = "";

                if (Directory.Exists(tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml"))
                {
                    string[] files = (string[])Directory.GetFileSystemEntries(tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml");

                    foreach (string filePath in files)
                    {
                        if (Regex.IsMatch(filePath, last_piece_search_text, RegexOptions.IgnoreCase))
                        {
                            Regex regex = new Regex(last_piece_search_text, RegexOptions.IgnoreCase);
                            Match match = regex.Match(filePath);

                            if (match.Success && match.Groups.Count > 0)
                            {
                                Group group = match.Groups[1];

                                UTF8Encoding noBomEncoding = new UTF8Encoding(false);

                                uint lastPieceNo = 0;
                                uint newLastPieceNo = 0;
                                // Example: [2].last.piece gives lastPieceNo 2, a new piece
                                // [2].piece and a new last piece [3].last.piece. A number too
                                // large for uint fails to parse and leaves 0.
                                uint.TryParse(group.ToString(), out lastPieceNo);
                                newLastPieceNo = lastPieceNo + 1;
                                new_piece_text = "[" + lastPieceNo + "].piece";
                                new_last_piece_text = "[" + newLastPieceNo + "].last.piece";
                                Console.WriteLine("New file is: " + new_piece_text);
                                Console.WriteLine("New last piece is: " + new_last_piece_text);

                                // The old last piece's content moves unchanged to the new
                                // last-piece name, so it still ends the sequence.
                                File.Copy(filePath, Path.GetDirectoryName(filePath) + @"\" + new_last_piece_text, true);
                                File.Delete(filePath);

                                // Deleting first means the new piece holds only the Default lines,
                                // even though the writer below opens in append mode.
                                if (File.Exists(Path.GetDirectoryName(filePath) + @"\" + new_piece_text))
                                    File.Delete(Path.GetDirectoryName(filePath) + @"\" + new_piece_text);

                                StreamWriter sw = new StreamWriter(Path.GetDirectoryName(filePath) + @"\" + new_piece_text, true, noBomEncoding);

                                foreach (KeyValuePair<string, string> keyValue in registeredFileTypes)
                                {
                                    sw.WriteLine(@"<Default Extension=""" + keyValue.Key + @""" ContentType=""" + keyValue.Value + @""" />");
                                }

                                sw.Close();
                            }
                        }
                    }
                }
                else if (File.Exists(tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml"))
                {
                    // A single-file part gets the Default entries that it lacks before its end tag.
                    string contentTypes = tempDir + "BlioTemp\\xpsTemp\\[Content_Types].xml";
                    string defaults = "";
                    foreach (KeyValuePair<string, string> keyValue in registeredFileTypes)
                    {
                        // FindInFile treats its text as a pattern. For example, with png already
                        // declared and js not, only the js Default line is added.
                        if (!FileUtility.FindInFile(contentTypes, @"Extension=""" + keyValue.Key + @""""))
                            defaults += @"<Default Extension=""" + keyValue.Key + @""" ContentType=""" + keyValue.Value + @""" />";
                    }
                    // The new entries are inserted before every </Types> in the file. With nothing
                    // to add, the file is rewritten unchanged.
                    FileUtility.ReplaceInFile(contentTypes, "</Types>", defaults + "</Types>");
                }
            }
        }

        /// <summary>
        /// The order is required: images are checked before conversion, names are rewritten after
        /// it, and entries are deleted before their replacements are added. The steps up to
        /// RenameImageReferences touch only the temp folder, so an exception there leaves the
        /// package as it was.
        /// </summary>
        public void CompressXps()
        {
            GetZipEntries();

            ExtractResources();

            CheckIfAnyImageHasAlpha();

            ConvertResources();

            RenameImageReferences();

            DeleteExistingZipEntries();

            AddPartInfoToContentTypesXml();

            AddLatestFilesToZip();
        }

        /// <summary>
        /// Queues filePath to be added as fileNameInZip, unless that name is already in zipEntries
        /// or the file does not exist. Queuing the same filePath twice throws from Dictionary.Add.
        /// </summary>
        public void AddFile(string filePath, string fileNameInZip, string packagePartInfo)
        {
            if (!zipEntries.ContainsValue(fileNameInZip) && File.Exists(filePath))
                packageParts.Add(filePath, fileNameInZip);
        }
    }
}

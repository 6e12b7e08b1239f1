/*
 * Checks the packagers in PackageHelper by building source folders under a fresh temporary folder,
 * running Package.CreateEPubPackage or CreateBlioPackage, and reading the result back with
 * ZipArchive. MakeEpubSource and MakeXpsSource lay out the inputs each packager needs: content
 * files, a Metadata.xml, and an AssetList.xml whose Path elements point at media outside the book
 * folder. The last test removes inputs one by one to reach each PackageErrors code, and checks
 * that no failed run leaves a file in the output folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PackageHelper;
using Xunit;

namespace Alrarix.Tests
{
    // The packagers share fixed folders in the temp folder, so their tests never run in parallel.
    [Collection("PackageHelper")]
    public class PackageHelperTests : IDisposable
    {
        /// <summary>
        /// One folder per instance, and xUnit makes one instance per test, so the outputs of
        /// different tests never meet; the collection attribute is still needed for the packagers'
        /// own fixed folders.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "pkgtest_" + Guid.NewGuid().ToString("N"));

        public PackageHelperTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Missing parent folders are created first, so one call can write a nested path such as
        /// book/OEBPS/Flow_0.xhtml.
        /// </summary>
        private string Write(string relativePath, string text)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A real 2 by 2 PNG, for code that must list or read an actual image.
        /// </summary>
        private string Png(string relativePath)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap bitmap = new Bitmap(2, 2))
                bitmap.Save(path, ImageFormat.Png);
            return path;
        }

        /// <summary>
        /// The writer is disposed before the next entry is made, as a ZipArchive in Create mode
        /// allows only one open entry stream at a time.
        /// </summary>
        private static void AddText(ZipArchive zip, string name, string text)
        {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(text);
        }

        /// <summary>
        /// GetEntry returns null for a name that isn't there, so reading a missing entry throws and
        /// fails the test.
        /// </summary>
        private static string Read(ZipArchive zip, string name)
        {
            using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
                return reader.ReadToEnd();
        }

        private string MakeEpubSource()
        {
            // The video lies outside the book folder and is reached only through the asset list's
            // Path, so finding its bytes in the package shows they were copied in.
            string video = Write("media/clip.mp4", "not really a video");
            // The video element's id, box1, is the ID that the asset list gives the video.
            Write("book/OEBPS/Flow_0.xhtml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>One</title></head>" +
                "<body><p>Intro</p><p><video id=\"box1\" src=\"clip.mp4\" controls=\"controls\"/></p></body></html>");
            // &nbsp; is defined only by the DTD, which is what makes this chapter unreadable to
            // the parser.
            Write("book/OEBPS/Flow_1.xhtml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.1//EN\" \"http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd\">" +
                "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>Two</title></head><body><p>Two&nbsp;pages</p></body></html>");
            // VERTICAL story direction is what the package shows as rtl page progression.
            Write("book/OEBPS/Metadata.xml", "<Metadata><Edition Name=\"Test Book\"/><StoryDirection Type=\"VERTICAL\"/></Metadata>");
            Png("book/OEBPS/images/figure.png");
            Write("book/AssetList.xml", "<AssetList><Asset Type=\"video\" ID=\"box1\"><Path>" + video + "</Path></Asset></AssetList>");
            return Path.Combine(root, "book");
        }

        [Fact]
        public void EPubPackageHoldsTheBookWithItsVideoInside()
        {
            string destination = Path.Combine(root, "out", "book.epub");
            // The out folder doesn't exist yet, so the packager must create it.
            uint result = Package.CreateEPubPackage(MakeEpubSource(), destination, new ePubSettings(3, 0, 1, 0, 0, 0, 768, 1024));

            Assert.Equal(PackageErrors.QXP_OK, result);
            byte[] bytes = File.ReadAllBytes(destination);
            // The first local header is mimetype, stored (method 0) and uncompressed.
            Assert.Equal("mimetype", Encoding.ASCII.GetString(bytes, 30, 8));
            Assert.Equal(0, BitConverter.ToUInt16(bytes, 8));
            using (ZipArchive zip = new ZipArchive(File.OpenRead(destination)))
            {
                Assert.Equal("application/epub+zip", Read(zip, "mimetype"));
                Assert.Contains("OEBPS/content.opf", Read(zip, "META-INF/container.xml"));
                string opf = Read(zip, "OEBPS/content.opf");
                Assert.Contains("<dc:title>Test Book</dc:title>", opf);
                Assert.Contains("page-progression-direction=\"rtl\"", opf);
                // The cover page comes first in the spine, then the flows in number order.
                Assert.Matches("<itemref idref=\"cover\" linear=\"yes\" />\\s*<itemref idref=\"Flow_0\" />\\s*<itemref idref=\"Flow_1\" />", opf);
                Assert.Contains("href=\"images/figure.png\" media-type=\"image/png\"", opf);

                string flow = Read(zip, "OEBPS/Flow_0.xhtml");
                // The video's src, which the packager has changed from clip.mp4 to a generated
                // name.
                string source = System.Text.RegularExpressions.Regex.Match(flow, "<video[^>]* src=\"([^\"]+)\"").Groups[1].Value;
                // The new name is images/q followed by lowercase letters or digits, keeping .mp4,
                // so the test finds it through the chapter rather than predicting it.
                Assert.Matches("^images/q[a-z0-9]+\\.mp4$", source);
                Assert.Equal("not really a video", Read(zip, "OEBPS/" + source));
                Assert.Contains("href=\"" + source + "\" media-type=\"video/mp4\"", opf);
                // A cover image is added even though the source holds none.
                Assert.NotNull(zip.GetEntry("OEBPS/images/cover.png"));
                // A chapter that the parser can't read (an entity of the DTD) is packaged as it was.
                Assert.Contains("<p>Two&nbsp;pages</p>", Read(zip, "OEBPS/Flow_1.xhtml"));
            }
        }

        private string MakeXpsSource()
        {
            string book = Path.Combine(root, "fixed");
            Directory.CreateDirectory(book);
            string tiff = Path.Combine(root, "pic.tif");
            // A 4 by 4 TIFF that the packager must turn into JPEG.
            using (Bitmap bitmap = new Bitmap(4, 4))
                bitmap.Save(tiff, ImageFormat.Tiff);
            using (ZipArchive zip = new ZipArchive(File.Create(Path.Combine(book, "book.xps")), ZipArchiveMode.Create))
            {
                // The content-types part is stored as two pieces, the second marked last, and
                // names the TIFF type that conversion must remove.
                AddText(zip, "[Content_Types].xml/[0].piece", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/>");
                AddText(zip, "[Content_Types].xml/[1].last.piece", "<Default Extension=\"tif\" ContentType=\"image/tiff\"/></Types>");
                AddText(zip, "FixedDocumentSequence.fdseq", "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"/Documents/1/FixedDocument.fdoc\"/></FixedDocumentSequence>");
                AddText(zip, "Documents/1/Pages/1.fpage", "<FixedPage><ImageBrush ImageSource=\"/Resources/pic.tif\"/></FixedPage>");
                zip.CreateEntryFromFile(tiff, "Resources/pic.tif");
            }
            string video = Write("media/clip.mp4", "video bytes");
            Png("slides/one.png");
            Png("slides/two.png");
            // Three assets, each with a page and a box: a video on page 2, and a URL overlay and a
            // slideshow folder of two PNGs on page 1.
            Write("fixed/AssetList.xml", "<AssetList>" +
                "<Asset Type=\"video\" PageIndex=\"2\" X=\"72\" Y=\"100\" Width=\"30\" Height=\"30\"><Path>" + video + "</Path></Asset>" +
                "<Asset Type=\"url\" PageIndex=\"1\" X=\"0\" Y=\"0\" Width=\"90\" Height=\"60\"><Path>http://127.0.0.1/page.html</Path></Asset>" +
                "<Asset Type=\"slideshow\" PageIndex=\"1\" X=\"3\" Y=\"3\" Width=\"9\" Height=\"9\"><Path>" + Path.Combine(root, "slides") + "</Path></Asset>" +
                "</AssetList>");
            Write("fixed/Metadata.xml", "<Metadata><Edition Name=\"Fixed\"/></Metadata>");
            return book;
        }

        [Fact]
        public void BlioPackageEmbedsTheAssetsAndConvertsTiffToJpeg()
        {
            string destination = Path.Combine(root, "out", "fixed.xps");
            uint result = Package.CreateBlioPackage(MakeXpsSource(), destination, new settings(1, 90, 0));

            Assert.Equal(PackageErrors.QXP_OK, result);
            using (ZipArchive zip = new ZipArchive(File.OpenRead(destination)))
            {
                string[] names = zip.Entries.Select(e => e.FullName).ToArray();
                // The TIFF is replaced, not copied: its entry is gone, and the page reference and
                // the content type are both rewritten for JPEG.
                Assert.Contains("Resources/pic.jpg", names);
                Assert.DoesNotContain("Resources/pic.tif", names);
                Assert.Contains("/Resources/pic.jpg", Read(zip, "Documents/1/Pages/1.fpage"));
                // The pieces are read and joined in name order, since a type may sit in either
                // piece.
                string contentTypes = string.Concat(names.Where(n => n.StartsWith("[Content_Types].xml/")).Select(n => Read(zip, n)));
                Assert.Contains("image/jpeg", contentTypes);
                Assert.DoesNotContain("image/tiff", contentTypes);

                Assert.Contains("Documents/1/Other/KNFB/Metadata.xml", names);
                string videos = Read(zip, "Documents/1/Other/KNFB/EnhancedContent/VideoContent.xml");
                // Page 2 is index 1, and layout units are scaled by 4/3.
                Assert.Contains("Page=\"1\" DisplayRegionLeft=\"96\" DisplayRegionTop=\"133\" DisplayRegionWidth=\"40\"", videos);
                // The video's name inside the package, read from NavigateUri relative to
                // EnhancedContent.
                string videoPath = System.Text.RegularExpressions.Regex.Match(videos, "NavigateUri=\"([^\"]+)\"").Groups[1].Value;
                Assert.Equal("video bytes", Read(zip, "Documents/1/Other/KNFB/EnhancedContent/" + videoPath));

                string overlays = Read(zip, "Documents/1/Other/KNFB/EnhancedContent/OverlayContent.xml");
                // The URL asset gives an overlay and an HTML page whose src is the asset's
                // address.
                Assert.Contains("EnhancedOverlayinfoID=\"1\"", overlays);
                string html = names.Single(n => n.StartsWith("Documents/1/Other/KNFB/EnhancedContent/OverlayAssets/Html/"));
                Assert.Contains("src=\"http://127.0.0.1/page.html\"", Read(zip, html));
                // The slideshow gives one HTML viewer with an img per picture, plus a folder named
                // after the viewer that holds the two images.
                string viewer = names.Single(n => n.StartsWith("Documents/1/Other/KNFB/EnhancedContent/OverlayAssets/Slideshow/") && n.EndsWith(".html"));
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Read(zip, viewer), "<img src=").Count);
                Assert.Equal(2, names.Count(n => n.StartsWith(viewer.Replace(".html", "/"))));
            }

            // A second, different book packaged after it holds only its own resources and pages,
            // and its content types part, a single file here, with the types added for its metadata.
            Png("second/beta.png");
            // This source has a content-types part in one piece, and only one page and one image.
            Write("second/Metadata.xml", "<Metadata/>");
            using (ZipArchive zip = new ZipArchive(File.Create(Path.Combine(root, "second", "second.xps")), ZipArchiveMode.Create))
            {
                AddText(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"png\" ContentType=\"image/png\"/></Types>");
                AddText(zip, "Documents/1/Pages/cover.fpage", "<FixedPage><ImageBrush ImageSource=\"/Resources/beta.png\"/></FixedPage>");
                zip.CreateEntryFromFile(Path.Combine(root, "second", "beta.png"), "Resources/beta.png");
            }
            // An empty asset list, so nothing is embedded.
            Write("second/AssetList.xml", "<AssetList/>");
            string second = Path.Combine(root, "out", "second.xps");
            // Runs after the first package in the same test, so anything left in the packagers'
            // shared folders from the first run would show as extra entries here.
            Assert.Equal(PackageErrors.QXP_OK, Package.CreateBlioPackage(Path.Combine(root, "second"), second, new settings(1, 90, 0)));
            using (ZipArchive zip = new ZipArchive(File.OpenRead(second)))
            {
                // Ordinal order puts '[' after the uppercase letters, so the content-types part
                // comes last whatever order the entries were written in.
                Assert.Equal(new[] { "Documents/1/Other/KNFB/Metadata.xml", "Documents/1/Pages/cover.fpage", "Resources/beta.png", "[Content_Types].xml" },
                    zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
                // The png default stays first and the xml default, written with a space before />,
                // follows it, so the packager adds its type after the existing ones.
                Assert.Matches("^<Types [^>]*><Default Extension=\"png\" ContentType=\"image/png\"/><Default Extension=\"xml\" ContentType=\"text/xml\" />.*</Types>$", Read(zip, "[Content_Types].xml"));
            }
        }

        [Fact]
        public void MissingInputsGiveTheirErrorCodes()
        {
            // The settings don't matter, since each run stops at an input check.
            ePubSettings epub = new ePubSettings(3, 0, 1, 0, 0, 0, 768, 1024);
            string destination = Path.Combine(root, "out", "x");

            // A source that doesn't exist gives the same code from both packagers, and
            // GetErrorString turns that code into text for the user.
            uint missing = Package.CreateBlioPackage(Path.Combine(root, "nothing"), destination, new settings());
            Assert.Equal(PackageErrors.QXP_ERR_SOURCE_INVALID, missing);
            Assert.Equal("Source is not a valid folder, please specify path of source folder.", PackageErrors.GetErrorString(missing));
            Assert.Equal(PackageErrors.QXP_ERR_SOURCE_INVALID, Package.CreateEPubPackage(Path.Combine(root, "nothing"), destination, epub));

            Directory.CreateDirectory(Path.Combine(root, "empty"));
            // An empty folder first fails on the asset list; once that exists, it fails on the
            // missing .xps.
            Assert.Equal(PackageErrors.QXP_ERR_ASSETLIST_MISSING, Package.CreateBlioPackage(Path.Combine(root, "empty"), destination, new settings()));
            Write("empty/AssetList.xml", "<AssetList/>");
            Assert.Equal(PackageErrors.QXP_ERR_XPS_MISSING, Package.CreateBlioPackage(Path.Combine(root, "empty"), destination, new settings()));

            // CreateEPubPackage checks OEBPS before the asset list, so the same folder fails on
            // OEBPS instead; an OEBPS holding only chapter.xhtml counts as having no reflow files.
            Assert.Equal(PackageErrors.QXP_ERR_REFLOW_FOLDER_MISSING, Package.CreateEPubPackage(Path.Combine(root, "empty"), destination, epub));
            Write("empty/OEBPS/chapter.xhtml", "<html/>");
            Assert.Equal(PackageErrors.QXP_ERR_REFLOW_FILES_MISSING, Package.CreateEPubPackage(Path.Combine(root, "empty"), destination, epub));
            Write("bare/OEBPS/Flow_0.xhtml", "<html/>");
            Assert.Equal(PackageErrors.QXP_ERR_ASSETLIST_MISSING, Package.CreateEPubPackage(Path.Combine(root, "bare"), destination, epub));
            // An asset list that can't be read counts as missing.
            Write("bare/AssetList.xml", "<AssetList>");
            Assert.Equal(PackageErrors.QXP_ERR_ASSETLIST_MISSING, Package.CreateEPubPackage(Path.Combine(root, "bare"), destination, epub));
            // The malformed list is what gets reported here, even though book.xps is not a zip
            // either.
            Write("empty/book.xps", "not a package");
            Write("empty/AssetList.xml", "<AssetList>");
            Assert.Equal(PackageErrors.QXP_ERR_ASSETLIST_MISSING, Package.CreateBlioPackage(Path.Combine(root, "empty"), destination, new settings()));

            // GetFiles throws for a folder that doesn't exist, so one of the failing runs created
            // out and left it empty.
            Assert.False(Directory.GetFiles(Path.Combine(root, "out")).Any());
            // A defined code can still have no text and then gets this fallback string.
            Assert.Equal("Incorrect error code!", PackageErrors.GetErrorString(PackageErrors.QXP_ERR_DOT_NET_FRAMEWORK_MISMATCH));
        }
    }
}

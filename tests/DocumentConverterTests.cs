/*
 * Tests the conversion and feed helpers. ConvertProject runs with a started engine on files
 * written into a fresh temporary folder, and each result is checked by the _9x copy written next
 * to the source. IsValidProjectFile, RSSChannel, RSSItem and the Utils language mappings are
 * checked without files. Sharing the LayoutEngine collection with the engine tests keeps both from
 * starting and stopping the engine at the same time.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ALRARIX.MANAGED.LAYOUTENGINE;
using SollaRo;
using SollaRo.Controllers;
using SollaRo.RSS;
using Xunit;

namespace Alrarix.Tests
{
    [Collection("LayoutEngine")]
    public class DocumentConverterTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, and xUnit makes one instance per test, so each test gets its
        /// own folder, which Dispose removes with everything in it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "convertertest_" + Guid.NewGuid().ToString("N"));

        public DocumentConverterTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// WriteAllLines keeps trailing spaces and ends every line with a break, which matters
        /// because type lines such as "Template  " are matched with their padding.
        /// </summary>
        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(root, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ConvertProjectWritesA9xCopyWithPrintAndAppStudioLayoutsOnly()
        {
            // As the window's worker starts the engine, and as closing the window stops it.
            IApplication engine = new IApplication();
            engine.Initialize(new ApplicationConfiguration());
            try
            {
                // Only the type line and the XDOC and XAPS layout lines reach the copy, in their
                // order. A .qxt source gives a _9x copy with a .qxp extension, while the library
                // below keeps .qxl.
                Assert.True(ConversionUtil.ConvertProject(Write("Report.qxt", "Template  ", "XDOC Print", "HTML Web", "XAPS App", "EPUB Book")));
                Assert.Equal(new[] { "Template  ", "XDOC Print", "XAPS App" }, File.ReadAllLines(Path.Combine(root, "Report_9x.qxp")));

                Assert.True(ConversionUtil.ConvertProject(Write("Items.qxl", "Library ", "XDOC Items")));
                Assert.Equal(new[] { "Library ", "XDOC Items" }, File.ReadAllLines(Path.Combine(root, "Items_9x.qxl")));

                // A type outside the four valid ones and a path with no file both fail, and
                // neither leaves a copy behind.
                Assert.False(ConversionUtil.ConvertProject(Write("Picture.qxp", "Picture ", "XDOC Print")));
                Assert.False(ConversionUtil.ConvertProject(Path.Combine(root, "Missing.qxp")));
                Assert.False(File.Exists(Path.Combine(root, "Picture_9x.qxp")));
                Assert.False(File.Exists(Path.Combine(root, "Missing_9x.qxp")));

                // A copy that can't be written is a failed conversion.
                Directory.CreateDirectory(Path.Combine(root, "Locked_9x.qxp"));
                // The folder made above takes the copy's exact name, so the file can't be created
                // there.
                Assert.False(ConversionUtil.ConvertProject(Write("Locked.qxp", "Project ", "XDOC Print")));
            }
            finally
            {
                // Runs even when an assertion throws, so the engine never stays started into the
                // next test of the collection.
                engine.Deinitialize();
            }
        }

        [Fact]
        public void OnlyTheFourProjectTypesAreValid()
        {
            // The type must match exactly, trailing spaces included: "Template  " has two and the
            // others one, so "Template " or an unpadded "Project" fails, and null gives false
            // without throwing.
            Assert.True(ConversionUtil.IsValidProjectFile("Project "));
            Assert.True(ConversionUtil.IsValidProjectFile("Document "));
            Assert.True(ConversionUtil.IsValidProjectFile("Template  "));
            Assert.True(ConversionUtil.IsValidProjectFile("Library "));
            Assert.False(ConversionUtil.IsValidProjectFile("Project"));
            Assert.False(ConversionUtil.IsValidProjectFile("Template "));
            Assert.False(ConversionUtil.IsValidProjectFile(null));
        }

        [Fact]
        public void ChannelsAndItemsAreReadFromTheFeed()
        {
            // Two channels: the first sets every optional element, the second only a title, so the
            // second shows the defaults.
            XElement feed = XElement.Parse(
                "<rss><channel><category>AppFeed</category><locale>2</locale><index>SectionB</index><title>News</title><link>https://files.example/</link>" +
                "<item><title>Video</title><link>https://files.example/v</link><isMedia>1</isMedia></item>" +
                "<item><title>Text</title></item></channel>" +
                "<channel><title>Bare</title></channel></rss>");
            RSSChannel[] channels = feed.Elements("channel").Select(c => new RSSChannel(c)).ToArray();

            Assert.Equal(Category.AppFeed, channels[0].Category);
            // The locale element's 2 is read as LANGUAGE.FRENCH, and index SectionB as that
            // Section value.
            Assert.Equal((int)LANGUAGE.FRENCH, channels[0].Language);
            Assert.Equal(Section.SectionB, channels[0].Section);
            Assert.Equal("News", channels[0].Title);
            RSSItem[] items = channels[0].Items.ToArray();
            Assert.Equal(new[] { "Video", "Text" }, items.Select(i => i.Title));
            Assert.True(items[0].IsMedia);
            Assert.False(items[1].IsMedia);
            // An item without a link element gets a null Link, and without isMedia it is not
            // media.
            Assert.Null(items[1].Link);

            // With no category, locale or index, a channel defaults to RSSFeed, US English and
            // SectionA, and with no item elements its Items are empty.
            Assert.Equal(Category.RSSFeed, channels[1].Category);
            Assert.Equal((int)LANGUAGE.US_ENGLISH, channels[1].Language);
            Assert.Equal(Section.SectionA, channels[1].Section);
            Assert.Empty(channels[1].Items);

            // A category name outside the Category enum throws ArgumentException; isMedia text
            // that can't be parsed, such as yes, throws FormatException, while 1 reads as true.
            Assert.Throws<ArgumentException>(() => new RSSChannel(XElement.Parse("<channel><category>Other</category></channel>")));
            Assert.Throws<FormatException>(() => new RSSItem(XElement.Parse("<item><isMedia>yes</isMedia></item>")));

            // One action per item, in item order: the media icon for the item marked isMedia and
            // the URL icon for the other.
            ActionItem[] actions = Utils.ConvertToActionItem(channels[0]);
            Assert.Equal(new[] { SollaRo.Icon.kMedia, SollaRo.Icon.kURL }, actions.Select(a => a.Icon).ToArray());
        }

        [Fact]
        public void LanguagesMapToFeedAndInterfaceLanguages()
        {
            // System cultures map by language and, for English, by region: en-PH goes to US
            // English and en-GB to international English, French and Japanese keep their language,
            // and Russian and Chinese fall back to international and US English.
            Assert.Equal((int)LANGUAGE.US_ENGLISH, Utils.ConvertSystemLangToRSSLang("en-PH"));
            Assert.Equal((int)LANGUAGE.INTERNATIONAL_ENGLISH, Utils.ConvertSystemLangToRSSLang("en-GB"));
            Assert.Equal((int)LANGUAGE.FRENCH, Utils.ConvertSystemLangToRSSLang("fr-CA"));
            Assert.Equal((int)LANGUAGE.JAPANESE, Utils.ConvertSystemLangToRSSLang("ja-JP"));
            Assert.Equal((int)LANGUAGE.INTERNATIONAL_ENGLISH, Utils.ConvertSystemLangToRSSLang("ru-RU"));
            Assert.Equal((int)LANGUAGE.US_ENGLISH, Utils.ConvertSystemLangToRSSLang("zh-CN"));

            // Host language numbers map onto the same feed languages: 4 to international English,
            // 19 to German, 11 to US English.
            Assert.Equal((int)LANGUAGE.INTERNATIONAL_ENGLISH, Utils.ConvertXPressLangToRSSLang(4));
            Assert.Equal((int)LANGUAGE.GERMAN, Utils.ConvertXPressLangToRSSLang(19));
            Assert.Equal((int)LANGUAGE.US_ENGLISH, Utils.ConvertXPressLangToRSSLang(11));

            // The interface culture for host language 19 has LCID 2055, while its feed language is
            // German; 11 gives LCID 1033.
            Assert.Equal(2055, Utils.ConvertXpressLangToUILang(19).LCID);
            Assert.Equal(1033, Utils.ConvertXpressLangToUILang(11).LCID);
        }
    }
}

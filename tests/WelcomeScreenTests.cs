/*
 * Covers the welcome screen helpers: turning projects and RSS channels into action items, reading
 * channel and item fields from feed XML, writing exceptions to a log file, and mapping host
 * language numbers to feed languages and UI cultures. A small test host records which project an
 * item asks it to open, so running an item can be checked without a real application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GarriTor.XTensions.WelcomeScreen.Controllers;
using GarriTor.XTensions.WelcomeScreen.Interface;
using GarriTor.XTensions.WelcomeScreen.RSS;
using Xunit;
using Welcome = GarriTor.XTensions.WelcomeScreen;

namespace Alrarix.Tests
{
    /// <summary>
    /// Plain unit tests with no shared state between them except the process environment, which the
    /// log test changes and restores.
    /// </summary>
    public class WelcomeScreenTests
    {
        /// <summary>A host that records the projects it is asked to open.</summary>
        private class TestFacade : QXPFacadeInterface
        {
            /// <summary>
            /// Filled by OpenProject; the only state the test host keeps.
            /// </summary>
            public List<string> Opened = new List<string>();
            /// <summary>
            /// Events accept and drop subscribers, so nothing raised by the code under test reaches
            /// the tests.
            /// </summary>
            public event Action<bool> OnShowWindow { add { } remove { } }
            public event Action<int> OnLanguageChange { add { } remove { } }
            public event Action OnRecentProjectsChange { add { } remove { } }
            public UIPreferences GetUIPreferences() { return new UIPreferences(); }
            public void SetUIPreferences(UIPreferences preferences) { }
            public uint GetXPressVersion() { return 0; }
            public Project[] GetRecentProjects() { return new Project[0]; }
            public Project[] GetOtherProjects() { return new Project[0]; }
            public void OpenProject(string path) { Opened.Add(path); }
            public void CreateNewProject() { }
            public void CreateNewLibrary() { }
        }

        [Fact]
        public void ProjectsBecomeItemsThatAskTheHostToOpenThem()
        {
            TestFacade facade = new TestFacade();
            Welcome.ActionItem[] items = Utils.ConvertToActionItem(new[]
            {
                new Project { mName = "Brochure", mPath = "/projects/brochure.qxp" },
                new Project { mName = "Report", mPath = "/projects/report.qxp" }
            }, facade);

            // Titles come from the project names in order, and every item gets the project icon.
            Assert.Equal(new[] { "Brochure", "Report" }, items.Select(i => i.Title).ToArray());
            Assert.All(items, i => Assert.Equal(Welcome.Icon.kProject, i.Icon));
            // Running the second item opens only its own path, so each item holds the project it
            // was made from.
            items[1].Execute();
            Assert.Equal(new[] { "/projects/report.qxp" }, facade.Opened);
            // An empty project array gives an empty item array, not null.
            Assert.Empty(Utils.ConvertToActionItem(new Project[0], facade));
        }

        [Fact]
        public void FeedChannelsAndTheirItemsAreRead()
        {
            XElement feed = XElement.Parse(
                "<rss><channel><category>AppFeed</category><locale>4</locale><index>1</index><title>XTensions</title>" +
                "<item><title>Browse</title><link> https://files.northwind.example/x </link><isMedia>1</isMedia></item>" +
                "<item><title>Local</title><link>C:\\Docs\\readme.txt</link></item></channel></rss>");
            // The channel is built from the channel element, not the rss root.
            RSSChannel channel = new RSSChannel(feed.Element("channel"));

            // Locale 4 reads as German and index 1 as SectionB; an isMedia of 1 is true and a
            // missing one false.
            Assert.Equal(Welcome.Category.AppFeed, channel.Category);
            Assert.Equal((int)Welcome.LANGUAGE.GERMAN, channel.Language);
            Assert.Equal(Welcome.Section.SectionB, channel.Section);
            Assert.Equal("XTensions", channel.Title);
            Assert.Equal(new[] { true, false }, channel.Items.Select(i => i.IsMedia).ToArray());

            // Channel items turn into action items by title, all with the circle arrow icon,
            // whether the link is a web address or a local path.
            Welcome.ActionItem[] actions = Utils.ConvertToActionItem(channel);
            Assert.Equal(new[] { "Browse", "Local" }, actions.Select(a => a.Title).ToArray());
            Assert.All(actions, a => Assert.Equal(Welcome.Icon.kCircleArrow, a.Icon));

            // A bad isMedia value throws when the items are read, not when the channel is.
            RSSChannel broken = new RSSChannel(XElement.Parse("<channel><item><isMedia>x</isMedia></item></channel>"));
            // A channel with no category element reads as an RSS feed.
            Assert.Equal(Welcome.Category.RSSFeed, broken.Category);
            // ToArray forces the items to be read, which is where the bad isMedia value fails.
            Assert.Throws<FormatException>(() => broken.Items.ToArray());
            // A non-numeric index fails at once, in the constructor.
            Assert.Throws<ArgumentException>(() => new RSSChannel(XElement.Parse("<channel><index>SectionC</index></channel>")));
        }

        [Fact]
        public void AnExceptionIsLoggedIntoANewLogFolder()
        {
            // Mono takes the application-data folder from XDG_CONFIG_HOME.
            string config = Path.Combine(Path.GetTempPath(), "welcomelog_" + Guid.NewGuid().ToString("N"));
            // The old value is kept so the finally block can put it back for other tests.
            string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                Utils.LogException(new InvalidOperationException("Feed failed"));
                // The folder under config does not exist beforehand, so LogException has to create
                // the log folders before writing the message.
                Assert.Contains("Feed failed", File.ReadAllText(Path.Combine(config, "Northwind", "Log", "WelcomeScreenXT.log")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
                // Removes the log folder only if it was made, so a failed log call does not turn
                // into a cleanup error.
                if (Directory.Exists(config)) Directory.Delete(config, true);
            }
        }

        [Fact]
        public void HostLanguagesMapToFeedAndInterfaceLanguages()
        {
            // Host language numbers map to feed languages; the cases pin one number for each
            // language shown.
            Assert.Equal((int)Welcome.LANGUAGE.FRENCH, Utils.ConvertXPressLangToRSSLang(1));
            Assert.Equal((int)Welcome.LANGUAGE.INTERNATIONAL_ENGLISH, Utils.ConvertXPressLangToRSSLang(56));
            Assert.Equal((int)Welcome.LANGUAGE.JAPANESE, Utils.ConvertXPressLangToRSSLang(14));
            Assert.Equal((int)Welcome.LANGUAGE.GERMAN, Utils.ConvertXPressLangToRSSLang(19));
            Assert.Equal((int)Welcome.LANGUAGE.US_ENGLISH, Utils.ConvertXPressLangToRSSLang(11));

            // The UI mapping answers a culture; the test checks it by name for one number and by
            // LCID for two others.
            Assert.Equal("de", Utils.ConvertXpressLangToUILang(3).Name);
            Assert.Equal(2057, Utils.ConvertXpressLangToUILang(2).LCID);
            Assert.Equal(1033, Utils.ConvertXpressLangToUILang(13).LCID);
        }
    }
}

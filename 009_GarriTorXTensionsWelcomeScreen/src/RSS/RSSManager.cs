/*
 * Lazily created singleton that loads the welcome-screen feed once and answers channel lookups.
 * Its constructor lines up candidate feed sources in priority order; the first lookup tries them
 * in turn, parses the first document that loads, and keeps the channels for the life of the
 * process, retrying with US English when a language has no match.
 */
namespace GarriTor.XTensions.WelcomeScreen.RSS
{
    using GarriTor.XTensions.WelcomeScreen;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    internal class RSSManager
    {
        /// <summary>
        /// Bundled offline copy of the feed, read as a WPF pack resource; it is the last source
        /// tried.
        /// </summary>
        private readonly Uri kRSSOfflineURI = new Uri("pack://application:,,,/WelcomeScreenUI;component/Resources/offlineContent.xml", UriKind.Absolute);
        private const string kRSSFeedFallback = "http://files.northwind.example/download/landingpage/WelcomeScreenFeeds.xml";
        private const string kPrefixString = "http://files.northwind.example/download/landingpage/WelcomeScreenFeeds";
        private const string kSuffixString = ".xml";
        private static RSSManager sInstance;
        private IEnumerable<RSSChannel> mChannels;
        private static string sBuildVersion;
        /// <summary>
        /// Feed sources in the order they are tried; each FeedLoader can read its document only
        /// once.
        /// </summary>
        private List<FeedLoader> mQueue;

        /// <summary>
        /// The configured feed comes first if set, then the version-specific addresses when
        /// BuildVersion was set beforehand, then the generic address, then the offline copy.
        /// </summary>
        private RSSManager()
        {
            this.mQueue = new List<FeedLoader>();
            if (AppConfigManager.Instance.RSSFeed != null)
            {
                this.mQueue.Add(new FeedLoader(AppConfigManager.Instance.RSSFeed));
            }
            if (sBuildVersion != null)
            {
                this.mQueue.Add(new FeedLoader(kPrefixString + sBuildVersion + kSuffixString));
                // Uses the first two hex digits of the version: a version of "0A00" gives the
                // prefix followed by "0A.xml".
                this.mQueue.Add(new FeedLoader(kPrefixString + sBuildVersion.Substring(0, 2) + kSuffixString));
            }
            this.mQueue.Add(new FeedLoader(kRSSFeedFallback));
            this.mQueue.Add(new FeedLoader(this.kRSSOfflineURI));
        }

        /// <summary>
        /// Stops at the first source that loads without throwing; if none does, an empty list is
        /// stored, which still counts as initialized, so the sources are not tried again.
        /// </summary>
        private void InitializeChannels()
        {
            XDocument feed = null;
            foreach (FeedLoader loader in this.mQueue)
            {
                try
                {
                    feed = loader.GetDocument();
                }
                catch (Exception)
                {
                    continue;
                }
                if (feed != null)
                {
                    break;
                }
            }
            if (feed != null)
            {
                // Each channel is parsed once here. One whose category, locale or index can't be
                // read is left out, so it can't fail the lookups of the others.
                List<RSSChannel> channels = new List<RSSChannel>();
                foreach (XElement channel in feed.Root.Elements("channel"))
                {
                    try
                    {
                        channels.Add(new RSSChannel(channel));
                    }
                    catch (Exception)
                    {
                    }
                }
                this.Channels = channels;
            }
            else
            {
                this.Channels = new List<RSSChannel>();
            }
        }

        public RSSChannel[] GetRSSChannel(Category category, Section section, int language)
        {
            // Falls back to US English when nothing matches the requested language.
            RSSChannel[] channels = this.GetRSSChannelInternal(category, section, language);
            if (channels.Length == 0)
            {
                channels = this.GetRSSChannelInternal(category, section, (int)LANGUAGE.US_ENGLISH);
            }
            return channels;
        }

        /// <summary>
        /// Builds the channel list on the first call, then filters on all three values; no match
        /// gives an empty array.
        /// </summary>
        private RSSChannel[] GetRSSChannelInternal(Category category, Section section, int language)
        {
            if (!this.IsInitialized)
            {
                this.InitializeChannels();
            }
            return (from channel in this.Channels
                    where channel.Category == category && channel.Section == section && channel.Language == language
                    select channel).ToArray();
        }

        public bool IsInitialized
        {
            get
            {
                return (this.Channels != null);
            }
        }

        public IEnumerable<RSSChannel> Channels
        {
            get
            {
                return this.mChannels;
            }
            private set
            {
                this.mChannels = value;
            }
        }

        public static uint BuildVersion
        {
            set
            {
                // Keeps the upper 16 bits as four uppercase hex digits: 0x0A001234 becomes "0A00".
                // X4 pads to four, so the two-digit prefix taken in the constructor always exists.
                sBuildVersion = (value >> 0x10).ToString("X4");
            }
        }

        public static RSSManager Instance
        {
            get
            {
                // A BuildVersion set after this first creation no longer changes the feed sources.
                if (sInstance == null)
                {
                    sInstance = new RSSManager();
                }
                return sInstance;
            }
        }
    }
}

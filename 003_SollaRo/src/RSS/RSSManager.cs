/*
 * Lazily creates one shared instance that loads the channel list once, on the first lookup: a
 * remote feed is tried first and a packaged offline copy second, and the first document that loads
 * wins. After that Channels is fixed, even when empty, so later lookups only filter it.
 * GetRSSChannel retries with US English when the requested language has no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace SollaRo.RSS
{
    class RSSManager
    {
        private static RSSManager sInstance;
        public static RSSManager Instance
        {
            get 
            {
                if (sInstance == null)
                {
                    sInstance = new RSSManager();
                }
                return sInstance;
            }
        }

        /// <summary>
        /// Queue order sets priority: the remote feed before the packaged copy.
        /// </summary>
        private RSSManager() 
        {
            mQueue = new List<FeedLoader>();
            mQueue.Add(new FeedLoader(kRSSFeedFallback));
            mQueue.Add(new FeedLoader(kRSSOfflineURI));
        }

        private IEnumerable<RSSChannel> mChannels;
        public IEnumerable<RSSChannel> Channels
        {
            get
            {
                return mChannels;
            }
            private set
            {
                mChannels = value;
            }
        }

        private readonly Uri kRSSOfflineURI = new Uri("pack://application:,,,/GarriTor Document Converter;component/Resources/offlineContent.xml", UriKind.Absolute);

        private const string kRSSFeedFallback = "http://files.example/download/landingpage/WelcomeScreenFeeds.xml";
        
        /// <summary>
        /// True once InitializeChannels has assigned Channels, including an empty list, so loading
        /// is attempted only once.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                if (Channels != null)
                { return true; }
                return false;
            }
        }

        List<FeedLoader> mQueue;
        private void InitializeChannels()
        {
            XDocument document = null;
            // Each loader is single-use, which holds because this runs at most once; a loader that
            // throws is skipped and the next one tried.
            foreach (FeedLoader loader in mQueue)
            {
                try
                {
                    document = loader.GetDocument();
                }
                catch (Exception)
                {
                }
                if (document != null)
                {
                    break;
                }
            }

            if (document != null)
            {
                // Each channel is parsed once here. One whose category, locale or index can't be
                // read is left out, so it can't fail the lookups of the others.
                List<RSSChannel> channels = new List<RSSChannel>();
                foreach (XElement channel in document.Root.Elements("channel"))
                {
                    try
                    {
                        channels.Add(new RSSChannel(channel));
                    }
                    catch (Exception)
                    {
                    }
                }
                Channels = channels;
            }
            else
            {
                // With no document every lookup returns an empty array.
                Channels = new List<RSSChannel>();
            }            
        }
        
        /// <summary>
        /// Example: GERMAN (4) with no German channel in the section repeats the query for
        /// US_ENGLISH (0); a US English request that finds nothing runs the same query twice and
        /// returns an empty array.
        /// </summary>
        public RSSChannel[] GetRSSChannel(Category category, Section section, int language)
        {
            RSSChannel[] channel = GetRSSChannelInternal(category, section, language);

            if (channel.Length < 1)
            {
                channel = GetRSSChannelInternal(category, section, (int)LANGUAGE.US_ENGLISH);
            }

            return channel;
        }

        private RSSChannel[] GetRSSChannelInternal(Category category, Section section, int language)
        {
            if (!IsInitialized)
            {
                InitializeChannels();
            }

            // Category, section and language must all match; results keep document order.
            return Channels.Where(channel => 
                channel.Category == category &&
                channel.Section == section &&
                channel.Language == language).ToArray();
        }
    }
}

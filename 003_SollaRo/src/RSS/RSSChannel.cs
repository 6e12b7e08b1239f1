/*
 * Parses one channel element: title and link through the base class, then category, locale and
 * index, which keep their defaults (RSSFeed, 0, SectionA) when absent and throw when present but
 * unreadable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SollaRo.RSS
{
    public class RSSChannel : RSSElement
    {
        public RSSChannel(XElement node): base(node)
        {            
            XElement categoryNode = node.Element("category");
            if (categoryNode != null)
            {
                // Enum.Parse takes a member name or a numeric string, case-sensitive; other text
                // throws.
                Category = (Category)Enum.Parse(typeof(Category), categoryNode.Value);
            }

            XElement localeNode = node.Element("locale");
            if (localeNode != null)
            {
                // int.Parse throws on non-numeric text.
                Language = int.Parse(localeNode.Value);
            } 

            XElement sectionNode = node.Element("index");
            if (sectionNode != null)
            {
                Section = (Section)Enum.Parse(typeof(Section), sectionNode.Value);
            }

            // Deferred: each enumeration builds new RSSItem objects, so a bad isMedia value throws
            // while Items is enumerated, not in this constructor.
            Items = (node.Elements("item").Select(item => new RSSItem(item)));
        }

        private Category mCategory;
        public Category Category
        {
            get { return mCategory; }
            private set { mCategory = value; }
        }

        private int mLanguage;
        public int Language
        {
            get { return mLanguage; }
            private set { mLanguage = value; }
        }

        private Section mSection;
        public Section Section
        {
            get { return mSection; }
            private set { mSection = value; }
        }

        private IEnumerable<RSSItem> mItems;
        public IEnumerable<RSSItem> Items
        {
            get { return mItems; }
            private set { mItems = value; }
        }
    }
}

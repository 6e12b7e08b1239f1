/*
 * Parses one channel element of the feed document: beyond the title and link read by RSSElement,
 * it reads the category, locale number and section index, and wraps the item elements as RSSItems.
 * RSSManager filters channels on these three values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GarriTor.XTensions.WelcomeScreen.RSS 
{
    public class RSSChannel : RSSElement
    {
        private Category mCategory;
        private int mLanguage;
        private Section mSection;
        private IEnumerable<RSSItem> mItems;

        public Category Category
        {
            get
            {
                return this.mCategory;
            }
            private set
            {
                this.mCategory = value;
            }
        }

        public int Language
        {
            get
            {
                return this.mLanguage;
            }
            private set
            {
                this.mLanguage = value;
            }
        }

        public Section Section
        {
            get
            {
                return this.mSection;
            }
            private set
            {
                this.mSection = value;
            }
        }

        public IEnumerable<RSSItem> Items
        {
            get
            {
                return this.mItems;
            }
            private set
            {
                this.mItems = value;
            }
        }

        /// <summary>
        /// Each of the three child elements is optional, and a missing one leaves its property at
        /// the type default. A present but unparsable value throws, and RSSManager then drops the
        /// whole channel.
        /// </summary>
        public RSSChannel(XElement node) : base(node) {
            XElement element = node.Element("category");
            if ( element != null ) {
                this.Category = (Category)Enum.Parse(typeof(Category), element.Value);
            }

            element = node.Element("locale");
            if ( element != null ) {
                this.Language = int.Parse(element.Value);
            }

            element = node.Element("index");
            if ( element != null ) {
                this.Section = (Section)Enum.Parse(typeof(Section), element.Value);
            }

            // Deferred query: nothing runs here, and each enumeration of Items builds new RSSItem
            // objects, so a bad isMedia value surfaces only when the items are read.
            Items = from item in node.Elements("item") select new RSSItem(item);
        }
    }
}

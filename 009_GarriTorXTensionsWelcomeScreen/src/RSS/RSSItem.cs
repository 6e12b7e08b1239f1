/*
 * A feed item with a media flag, true only when its isMedia element holds the integer 1; absent
 * means false, and a non-integer value makes int.Parse throw.
 */
using System.Xml.Linq;

namespace GarriTor.XTensions.WelcomeScreen.RSS 
{
    public class RSSItem : RSSElement
    {
        private bool mIsMedia;

        public bool IsMedia
        {
            get
            {
                return this.mIsMedia;
            }
            private set
            {
                this.mIsMedia = value;
            }
        }

        public RSSItem(XElement node) : base(node) {
            XElement element = node.Element("isMedia");
            if ( element != null ) {
                IsMedia = int.Parse(element.Value) == 1;
            }
        }
    }
}

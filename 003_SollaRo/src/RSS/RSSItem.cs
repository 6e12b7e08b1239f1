/*
 * A feed item whose IsMedia is true only when its isMedia element holds the integer 1; missing
 * means false, non-numeric text throws.
 */
using System.Xml.Linq;

namespace SollaRo.RSS
{
    public class RSSItem : RSSElement
    {
        public RSSItem(XElement node) : base(node)
        {
            XElement mediaNode = node.Element("isMedia");
            if (mediaNode != null)
            {
                IsMedia = (int.Parse(mediaNode.Value) == 1);
            }
        }

        private bool mIsMedia;
        public bool IsMedia
        {
            get { return mIsMedia; }
            private set { mIsMedia = value; }
        }
    }
}

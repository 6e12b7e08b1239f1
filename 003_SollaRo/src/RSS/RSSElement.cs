/*
 * Base for channels and items: reads the title and link child elements, leaving each property null
 * when its element is missing. Only the first child of each name is used, and nested markup is
 * flattened to its text by XElement.Value.
 */
using System.Xml.Linq;

namespace SollaRo.RSS
{
    public class RSSElement
    {
        public RSSElement(XElement node)
        {
            XElement titleNode = node.Element("title");
            if (titleNode != null)
            {
                Title = titleNode.Value;
            }

            XElement linkNode = node.Element("link");
            if (linkNode != null)
            {
                Link = linkNode.Value;
            }
        }

        private string mTitle;
        public string Title
        {            
            get { return mTitle; }
            private set { mTitle = value; }
        }

        private string mLink;
        public string Link
        {
            get { return mLink; }
            private set { mLink = value; }
        }        
    }
}

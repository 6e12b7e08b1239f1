/*
 * Base for feed channels and items: reads the optional title and link child elements of an XML
 * node; either stays null when its element is absent.
 */
using System.Xml.Linq;

namespace GarriTor.XTensions.WelcomeScreen.RSS 
{
    public class RSSElement
    {
        private string mTitle;
        private string mLink;

        public string Title
        {
            get
            {
                return this.mTitle;
            }
            private set
            {
                this.mTitle = value;
            }
        }

        public string Link
        {
            get
            {
                return this.mLink;
            }
            private set
            {
                this.mLink = value;
            }
        }

        public RSSElement(XElement node) {
            
            // Element looks up by local name in no namespace, so a title element in an XML
            // namespace is not found.
            XElement element = node.Element("title");
            if ( element != null ) {
                Title = element.Value;
            }

            element = node.Element("link");
            if ( element != null ) {
                Link = element.Value;
            }
        }
    }
}

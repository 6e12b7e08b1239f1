namespace GarriTor.XTensions.WelcomeScreen.RSS
{
    using System;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Wraps a single XmlReader, so only the first GetDocument call reads the document; it closes
    /// the reader and its stream, and a later call finds the reader closed.
    /// </summary>
    public class FeedLoader
    {
        private XmlReader mXMLReader;

        public FeedLoader(string url)
        {
            // A DOCTYPE declaration is skipped rather than processed.
            this.mXMLReader = new XmlTextReader(url) { DtdProcessing = DtdProcessing.Ignore };
        }

        public FeedLoader(Uri uri)
        {
            this.mXMLReader = new XmlTextReader(Application.GetResourceStream(uri).Stream) { DtdProcessing = DtdProcessing.Ignore };
        }

        public XDocument GetDocument()
        {
            using (this.mXMLReader)
            {
                return XDocument.Load(this.mXMLReader);
            }
        }
    }
}

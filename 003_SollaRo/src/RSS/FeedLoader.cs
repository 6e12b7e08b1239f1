/*
 * Reads one XML document either from a URL or from an application resource addressed by a pack
 * URI; both constructors make the reader ignore DTDs, so a DOCTYPE is skipped.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Windows;

namespace SollaRo.RSS
{
    /// <summary>
    /// Wraps a single XML reader. The first GetDocument call consumes and closes it.
    /// </summary>
    public class FeedLoader
    {
        private XmlReader mXMLReader;
        public FeedLoader(string url)
        {
            XmlTextReader reader = new XmlTextReader(url);
            reader.DtdProcessing = DtdProcessing.Ignore;
            mXMLReader = reader;
        }

        public FeedLoader(Uri uri)
        {
            XmlTextReader reader = new XmlTextReader(Application.GetResourceStream(uri).Stream);
            reader.DtdProcessing = DtdProcessing.Ignore;
            mXMLReader = reader;
        }

        public XDocument GetDocument()
        {
            // Disposing closes the reader even when Load throws, so a loader cannot be retried.
            using (mXMLReader)
            {
                return XDocument.Load(mXMLReader);
            }
        }
    }
}

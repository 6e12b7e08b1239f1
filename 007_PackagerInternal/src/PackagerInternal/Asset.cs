/*
 * Holds one asset's data in the shape XmlSerializer reads and writes: each single-valued field
 * becomes an attribute, while each entry of path is written as its own Path element. Every value,
 * including the coordinates, size and page index, stays a string, so no parsing or range checking
 * happens here.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
namespace PackagerInternal
{

	public class Asset
	{

		[XmlAttribute("Type")]
		public string type;
		[XmlAttribute("ExportParentFolder")]
		public string exportParentFolder;
		[XmlElement("Path")]
		public string[] path;
		[XmlAttribute("PageIndex")]
		public string pageIndex;
		[XmlAttribute("X")]
		public string x;
		[XmlAttribute("Y")]
		public string y;
		[XmlAttribute("Width")]
		public string width;
		[XmlAttribute("Height")]
		public string height;
		[XmlAttribute("PreviewImage")]
		public string previewImage;

		[XmlAttribute("ID")]
		public string boxID;
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances while
		/// reading.
		/// </summary>
		public Asset()
		{ }

		public Asset(string type, string exportParentFolder, string[] path,
					 string pageIndex, string x, string y, string width, string height, string previewImage, string box)
		{
			this.type = type;
			this.exportParentFolder = exportParentFolder;
			this.path = path;
			this.pageIndex = pageIndex;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.previewImage = previewImage;
			this.boxID = box;
		}
	}
}

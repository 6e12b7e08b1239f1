/*
 * Maps a MediaTypes XML root holding Media elements, each pairing Suffix and Type attributes, onto
 * an internal list.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Xml;
namespace PackagerInternal
{

	[XmlRoot("MediaTypes")]
	public class MediaTypes
	{

		ArrayList mediaTypeList;
		public MediaTypes()
		{
			mediaTypeList = new ArrayList();
		}

		[XmlElement("Media")]
		public Media[] Items
		{
			get
			{
				// Each get builds a fresh array, so editing it leaves the stored list unchanged.
				Media[] mTypes = new Media[mediaTypeList.Count];
				mediaTypeList.CopyTo(mTypes);
				return mTypes;
			}

			set
			{
				// A null value is ignored, keeping the current entries rather than clearing them.
				if (value == null) return;
				mediaTypeList.Clear();
				foreach (Media mType in value)
				{
					mediaTypeList.Add(mType);
				}
			}
		}
	}

	[XmlType("Media")]
	public class Media
	{
		private string suffix;
		private string type;
		[XmlAttribute("Suffix")]
		public string Suffix
		{
			get { return suffix; }
			set { suffix = value; }
		}
		[XmlAttribute("Type")]
		public string Type
		{
			get { return type; }
			set { type = value; }
		}
	}
}

/*
 * Loads an XHTML content file as XML and collects the video and audio elements found directly
 * inside its paragraphs. Callers can then rewrite their src, size and poster attributes and write
 * the document back over the same file. The constructor does all reading: it loads the file,
 * rebuilds any doctype, and fills the two element lists that every later lookup searches by id,
 * the values VideoBoxes and AudioBoxes return. Updates change only the in-memory document, except
 * that poster images are written to disk at once; the HTML file changes only on Save.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Globalization;
using PackagerInternal;

namespace ePubHTMLParser
{
	internal class HTMLParser
	{
		string filePath;
		XmlDocument xmlDoc;
		/// <summary>
		/// These hold the XmlElement nodes of xmlDoc themselves, so edits made through them change
		/// the document that Save writes.
		/// </summary>
		ArrayList videoElements,audioElements;
		public ArrayList VideoElements { get { return videoElements; } }
		public ArrayList AudioElements { get { return audioElements; } }
		
		#region Initialize Parser
		private HTMLParser ()  { }
		public HTMLParser (string file)
		{
			filePath = file;
			try
			{
				xmlDoc = new XmlDocument();
				// With no resolver, Load does not fetch an external DTD or other referenced
				// resources.
				xmlDoc.XmlResolver = null;  
				xmlDoc.Load(file);
				if(xmlDoc.DocumentType != null)
				{
					//Replacing doctype to avoid document type creation error
					string name = xmlDoc.DocumentType.Name;
					string pubId = xmlDoc.DocumentType.PublicId;
					string sysId = xmlDoc.DocumentType.SystemId;
					
					XmlNode parent = xmlDoc.DocumentType.ParentNode;
					// The new doctype keeps the name and the public and system identifiers but
					// passes null for the internal subset, so any internal declarations are
					// dropped on Save.
					XmlDocumentType newDocType = xmlDoc.CreateDocumentType(name, pubId, sysId, null);
					parent.ReplaceChild(newDocType, xmlDoc.DocumentType);
				}
				videoElements = new ArrayList();
				audioElements = new ArrayList();
				readXml();
			}
			catch(Exception ex)
			{
				// Load errors are only logged; the document is dropped, so that Save leaves the file
				// as it was rather than writing a partly read document over it.
				Console.Error.WriteLine(ex.Message);
				xmlDoc = null;
			}
		}
		
		/// <summary>
		/// Only element children exactly one level below a p are collected, so a video wrapped in
		/// another element inside the p is not found. GetElementsByTagName returns p elements at
		/// any depth in body, in document order, so the list order follows the document.
		/// </summary>
		private void readXml()
		{ 
			XmlNodeList paraNodeList = paragraphElements();
			for(int i = 0; i < paraNodeList.Count; i++)
			{
				if(paraNodeList[i].NodeType == XmlNodeType.Element)
				{
					XmlNodeList children = ((XmlElement)paraNodeList[i]).ChildNodes;
					for(int j = 0; j < children.Count; j++) 
					{
						if(children[j].NodeType == XmlNodeType.Element)
						{
							if(children[j].Name.Equals("video"))
							{
								videoElements.Add(children[j]);
							}
							else if(children[j].Name.Equals("audio"))
							{
								audioElements.Add(children[j]);
							}
						}
					}
				}
			}
		}
		
		private XmlElement bodyElement()
		{
			XmlNodeList bodyList = xmlDoc.GetElementsByTagName("body");
			if((bodyList.Count > 0) && (bodyList[0].NodeType == XmlNodeType.Element))
				return (XmlElement)bodyList[0];
			return null;
		}
		
		private XmlNodeList paragraphElements()
		{
			XmlElement body = bodyElement();
			if(body == null) { return null; }
			return body.GetElementsByTagName("p");
		}
		#endregion
		
		#region Reading Video children Box Ids
		private string[] boxIDFormElements(ArrayList arrayList)
		{
			// Returns null rather than an empty array when nothing was found, so callers of
			// VideoBoxes and AudioBoxes must check for null. An element without an id yields an
			// empty string at its index.
			if(arrayList == null || arrayList.Count < 1) { return null; }
			string[] boxIDArray = new string[arrayList.Count];
			for(int i = 0; i < arrayList.Count; i++)
			{
				XmlElement element = (XmlElement)arrayList[i];
				boxIDArray[i] = element.GetAttribute("id");
			}
			return boxIDArray;
		}
		
		public string[] VideoBoxes()
		{
			return boxIDFormElements(videoElements);
		}
		
		public string[] AudioBoxes()
		{
			return boxIDFormElements(audioElements);
		}
		#endregion
		
		#region Updating Tag Attributes
		/// <summary>
		/// Backslashes become forward slashes, so media\clip.mp4 is stored as media/clip.mp4.
		/// Because the id is removed too, ElementWithBoxIDOfType no longer finds this element by
		/// its old box ID after any update that passes through here.
		/// </summary>
		private bool UpdateValueForAttributeOfElement(string someValue, string key, XmlElement element)
		{
			if(someValue != null && key != null && element != null)
			{
				//in some cases setattribute not working, so this is repetation
				element.RemoveAttribute(key);
				someValue = someValue.Replace("\\", "/");
				element.SetAttribute(key, someValue);
				
				//This a temp fix for jwplayer to avoid its dependancy on id attribute
				element.RemoveAttribute("id");
				return true;
			}
			return false;
		}
		
		public bool UpdateVideoTagAttributesForBoxID(Hashtable attrib, string boxID)
		{
			if(attrib == null || boxID == null) { return false; }
			XmlElement element = ElementWithBoxIDOfType(boxID, eMediaType.kVideo);
			if(element == null) { return false; }
			
			bool success = true;
			
			#region Reading Attribute And Update the Values
			// Values are read with as, so an entry of another type, such as a boxed double or int,
			// counts as missing rather than throwing.
			float? elementHeight = attrib[ePropertyNames.kElementHeight] as float?;
			float? elementWidth = attrib[ePropertyNames.kElementWidth] as float?;
			bool? maintainAspectRatio = attrib[ePropertyNames.kElementSizeType] as bool?;
			// Size changes only when both height and width are given. With the aspect flag true,
			// height 50 and width 75 become the style height:50%; width:75%;, and this branch
			// leaves the id in place.
			if(elementHeight != null && elementWidth != null)
			{
				string height = elementHeight.Value.ToString(CultureInfo.InvariantCulture);
				string width = elementWidth.Value.ToString(CultureInfo.InvariantCulture);	
				if(maintainAspectRatio != null && maintainAspectRatio.Value == true)
				{
					string val = "height:" + height + "%; width:" + width + "%;";
					element.SetAttribute("style", val);
					
					//removing width and height if has in some case in tag.
					element.RemoveAttribute("width");
					element.RemoveAttribute("height");
				}
				else
				{
					// success is combined with &=, so every later step still runs after one fails,
					// and the result is false if any step failed.
					success &= UpdateValueForAttributeOfElement(height, "height", element);
					success &= UpdateValueForAttributeOfElement(width, "width", element);
				}
			}
			
			string elementSource = attrib[ePropertyNames.kElementSource] as string;
			if(elementSource != null)
			{
				success &= UpdateValueForAttributeOfElement(elementSource, "src", element);
			}
			
			Bitmap posterImage = attrib[ePropertyNames.kElementPoster] as Bitmap;
			if(posterImage != null)
			{
				string posterValue = element.GetAttribute("poster");
				// With no poster attribute, a new image is saved under a random name. With one,
				// the image is written to that path only when no file exists there yet, so an
				// existing poster file is kept.
				if(string.IsNullOrEmpty(posterValue))	success &= AddPosterImageForElement(posterImage, element);
				else if(!PosterImageExistsForElement(posterValue, element)) success &= UpdatePosterImageWithRelativePathForElement(posterImage, posterValue, element);
			}
			
			#endregion
			
			return success;
		}

		#region Poser Challenges
		private bool AddPosterImageForElement(Bitmap img, XmlElement element)
		{
			// The random name's extension is swapped for jpg, so the poster path becomes images
			// plus the random name with .jpg, relative to the HTML file's folder.
			string imageName = System.IO.Path.GetRandomFileName();
			string imgWithExt = System.IO.Path.ChangeExtension(imageName, "jpg");//new poster images are saved as jpg only
			string imagePath = System.IO.Path.Combine("images", imgWithExt);
			return UpdatePosterImageWithRelativePathForElement(img, imagePath, element);
		}
		
        //this function checks and saves the image. It also changes the relativepath with respective to extention of image.  
		private bool UpdatePosterImageWithRelativePathForElement(Bitmap image, string relativePath, XmlElement element)
		{
			string localRelativePath = relativePath.Replace("/", "\\");//The path may contain /, so it is converted to \\ before combining.

			string saveImagePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), localRelativePath);
			if(image != null)
			{
				// A missing folder is created. If it still does not exist afterwards, the method
				// returns false and the poster attribute is left unchanged.
				if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(saveImagePath)))
				{
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(saveImagePath));
					if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(saveImagePath)))
					{
						return false;
					}
				}

				string extention = System.IO.Path.GetExtension(saveImagePath);
				// This sets the resolution on the caller's bitmap, not on a copy.
				image.SetResolution(72f, 72f);
				if(String.Compare(extention, ".jpg", true) == 0)
				{
					//jpeg compress level should be greater than 75 to make sure quility of image.
					ImageUtility.saveJpeg(saveImagePath, image, 100);
				}
				else
				{
					// Any other extension, including .jpeg, is saved as PNG and the attribute
					// follows it: img/p.gif is written as img\p.png, and the poster becomes
					// img/p.png.
					saveImagePath = System.IO.Path.ChangeExtension(saveImagePath, "png");
					image.Save(saveImagePath, System.Drawing.Imaging.ImageFormat.Png);
					relativePath = System.IO.Path.ChangeExtension(relativePath, "png"); 
				}
				return UpdateValueForAttributeOfElement(relativePath, "poster", element);
			}
			return false;
		}
		
		private bool PosterImageExistsForElement(string relativePath, XmlElement element)
		{
			string imagePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), relativePath);
			return System.IO.File.Exists(imagePath);
		}
		#endregion
		
		#endregion
		
		#region Updating Source Path For Element
		/// <summary>
		/// Returns the first element in the type's list whose id equals boxID exactly, with
		/// case-sensitive ordinal comparison. It returns null for any other type, an empty list or
		/// no match.
		/// </summary>
		private XmlElement ElementWithBoxIDOfType(string boxID, eMediaType type)
		{
			ArrayList list;
			switch(type)
			{
				case eMediaType.kAudio:
					list = audioElements;
					break;
				case eMediaType.kVideo:
					list = videoElements;
					break;
				default: 
					list = null;
					break;
			}
			if(list == null || list.Count < 1) { return null; }
			
			XmlElement element = null;
			foreach(XmlElement elem in list)
			{
				if(elem.GetAttribute("id").Equals(boxID))
				{
					element = elem;
					break;
				}
			}
			return element;
		}

		public bool UpdateSourcePathForBoxIDOfType(string path, string boxID, eMediaType type)
		{
			XmlElement element = ElementWithBoxIDOfType(boxID, type);
			// A null path also gives false, because UpdateValueForAttributeOfElement rejects it.
			return (element != null && UpdateValueForAttributeOfElement(path, "src", element));
		}
		#endregion
		
		#region Save Function
		public bool Save()
		{   
			//in current configuration, formatting xml is failing, so following fix.
			XmlWriterSettings xmlSettings = new XmlWriterSettings();
			xmlSettings.Indent = false;
			xmlSettings.IndentChars = "  ";
			xmlSettings.NewLineOnAttributes = false;
			xmlSettings.NewLineHandling = NewLineHandling.None;
			// A document that could not be read is not written back.
			if (xmlDoc == null) { return false; }
			try
            {
				// XmlWriter.Create overwrites the file at filePath, and WriteContentTo writes
				// every child of the document, including the rebuilt doctype. Any write error
				// becomes a false result.
				using (XmlWriter xmlWriter = XmlWriter.Create(filePath, xmlSettings))
				{
		 			xmlDoc.WriteContentTo(xmlWriter);
					xmlWriter.Flush();
				}
            }
            catch (Exception) { return false; }
           
			return true;
		}
		#endregion
	}
}

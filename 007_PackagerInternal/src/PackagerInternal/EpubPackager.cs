using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Globalization;

using ePubHTMLParser;
using PackageHelper;

namespace PackagerInternal
{
	/// <summary>
	/// Description of Windows EpubPackager Class
	/// </summary>
	internal class EpubPackager
	{
		/// <summary>
		/// These are the largest video sizes for portrait orientation, not counting player controls
		/// and borders.
		/// </summary>
		private enum MaxVideoSize
		{
			//As per portrait orientation the size of video is 548 x 800. This will ofcourse in addition to the controls and borders.
			MAX_HEIGHT_PORTRAIT = 800,
			MAX_WIDTH_PORTRAIT = 548
		}
		private enum ExportContext : ushort
		{
			kUnnamed = 0,
			kEpub,
			kKindle,
			kBlio
		}
		/// <summary>
		/// Page Orientation.
		/// </summary>
		private enum PageOrientationType : ushort
		{
			kAuto = 0,
			kLandscape,
			kPortriat
		}

		/// <summary>
		/// Page Spread Or single
		/// </summary>
		private enum PageLayoutOptionType : ushort
		{
			kAutoPage = 0,
			kSinglePage,
			kLeftFacingPage,
			kRightFacingPage
		}
				
		// required for Negotiate_eBook_Project.cs. Do not change without updating it.
		public static string appDir;
		public static string baseTempDir;	//Root transient folder - Same as appDir if transient folders not supported.
		public static string epubTempDir;	//Per package specific folder - When transient folders are not available, this will be the same as baseTempDir

		public string sourceDir;
		public string destDir;
		public string destFileName;

		Asset[] qxpAssets;
		Hashtable mimeHash;
		
		
		public EpubPackager()
		{
		}
		
		/// <summary>
		/// Performs various initializations. Needs to be called
		/// before any further usage of this object. 
		/// </summary>
		public uint InitializeComponents()
		{
			try
			{
				// All paths are built by string concatenation, so every folder field is kept with
				// a trailing backslash. sourceDir and destDir need one as well.
				appDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";
				baseTempDir = Path.GetTempPath() + "AlrarixEpubTemp\\";
				// The random subfolder name separates this package's files from other packages
				// under the same base folder.
				epubTempDir = baseTempDir + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + "\\";
			}
			catch(Exception)
			{
				return PackageErrors.QXP_ERR_INITIALIZATION_FAILED;
			}
			
			// This deletes and recreates the base temp folder. Anything left under it, including
			// other package folders, is removed.
			uint err = SetupEpubTempDir();
			if (err != PackageErrors.QXP_OK)
			{
				return err;
			}
			
			// The media-type file must exist, even though PopulateMimeTable does not fail when it
			// is absent.
			if (!File.Exists(appDir + "MediaTypes.xml"))
			{
				return PackageErrors.QXP_ERR_MEDIATYPES_XML_MISSING;
			}
			
			// Load and process the xml files.
			string assetListFilePath = "";
			if (File.Exists(sourceDir + "AssetList.xml"))
			{
				assetListFilePath = sourceDir + "AssetList.xml";
			}
			else
			{
				return PackageErrors.QXP_ERR_ASSETLIST_MISSING;
			}

			XmlSerializer deserializer = new XmlSerializer(typeof(AssetList));
			AssetList assetList;

			try
			{
				UTF8Encoding encoding = new UTF8Encoding(false);
				using (TextReader textReader = new StreamReader(assetListFilePath, encoding))
				{
					assetList = (AssetList) deserializer.Deserialize(textReader);
				}
			}
			catch(Exception)
			{
				// A file that cannot be read or parsed stops packaging, as a missing one does.
				return PackageErrors.QXP_ERR_ASSETLIST_MISSING;
			}
			assetList.sourceDir = sourceDir;
			assetList.destDir = destDir;

			Console.WriteLine(assetList.destFileName);
			qxpAssets = assetList.Items;

			PopulateMimeTable();
			
			return PackageErrors.QXP_OK;
		}
		
		public void DeleteComponenets()
		{
			TearDownEpubTempDir();
		}
		
		private void PopulateMimeTable()
		{
			mimeHash = new Hashtable();
			
			if (File.Exists(appDir + "MediaTypes.xml"))
			{
				MediaTypes mtList;

				try
				{
					UTF8Encoding encoding = new UTF8Encoding(false);
					XmlSerializer deserializer = new XmlSerializer(typeof(MediaTypes));
					TextReader textReader = new StreamReader(appDir + "MediaTypes.xml", encoding);
					mtList = (MediaTypes) deserializer.Deserialize(textReader);
					textReader.Close();
					
					if (mtList != null)
					{
						Media[] media = mtList.Items;
						foreach(Media medium in media)
						{
							// Hashtable.Add throws on a repeated suffix. The catch then keeps only
							// the entries that were added before the duplicate.
							mimeHash.Add(medium.Suffix, medium.Type);
						}
					}
				}
				catch(Exception)
				{
					mtList = new MediaTypes();
				}
			}
		}
		
		private uint SetupEpubTempDir()
		{
			//Cleanup if directory exists
			if(Directory.Exists(baseTempDir))
			{
				try
				{
					FileUtility.DeleteDirectory(baseTempDir);
				}
				catch(Exception)
				{

				}
			}

			//Create window's transient folder (%temp%/AlrarixEpubTemp)
			try
			{
				Directory.CreateDirectory(baseTempDir);
			}
			catch(Exception)
			{
				return PackageErrors.QXP_ERR_TEMP_FOLDER_CREATION_FAILED;
			}

			return PackageErrors.QXP_OK;

		}
		
		private void TearDownEpubTempDir()
		{
			//cleanup...
			if(Directory.Exists(baseTempDir))
			{
				try
				{
					FileUtility.DeleteDirectory(baseTempDir);
				}
				catch(Exception)
				{

				}
			}

			return;

		}
		
		public void CreateBookCover()
		{
			// Check to see if the source path contains the cover image and the cover xhtml file.
			// If it does not exist, create them!
			string coverFileName = "cover.png";
			// The cover page from the source is preferred, then the bundled template.
			if (File.Exists(sourceDir + "OEBPS\\cover.xhtml"))
			{
				File.Copy(sourceDir + "OEBPS\\cover.xhtml", epubTempDir + "output\\OEBPS\\cover.xhtml", true);
			}
			else 
			{
				File.Copy(appDir + "Templates\\ePub\\cover.xhtml", epubTempDir + "output\\OEBPS\\cover.xhtml", true);
			}

			if (File.Exists(sourceDir + "OEBPS\\images\\cover.jpg"))
			{
				coverFileName = "cover.jpg";
			}
			else if (File.Exists(sourceDir + "OEBPS\\images\\cover.gif"))
			{
				coverFileName = "cover.gif";
			}

			// An image is only used if it exists and passes the image check. Otherwise the bundled
			// cover.png is copied instead.
			if (File.Exists(sourceDir + "OEBPS\\images\\" + coverFileName) && ImageUtility.IsImageFile(sourceDir + "OEBPS\\images\\" + coverFileName))
			{
				File.Copy(sourceDir + "OEBPS\\images\\" + coverFileName, epubTempDir + "output\\OEBPS\\images\\" + coverFileName, true);
			}	
			else
			{
				File.Copy(appDir + "Templates\\ePub\\cover.png", epubTempDir + "output\\OEBPS\\images\\cover.png", true);
			}		
		}

		public void CreateEPubStructure()
		{
			// create folder structure for epub.
			try 
			{
				// Folder creation errors are ignored here, so a failure shows up later as a file
				// write exception.
				Directory.CreateDirectory(epubTempDir + "output\\META-INF");
				Directory.CreateDirectory(epubTempDir + "output\\OEBPS");
			} 
			catch (Exception)
			{
			}

			// create mimetype file
			if (!File.Exists(epubTempDir + "output\\mimetype"))
			{
				using(TextWriter mimetype = File.CreateText(epubTempDir + "output\\mimetype"))
				{
					mimetype.Write("application/epub+zip");
					mimetype.Flush();
					mimetype.Close();
				}
			}

			// create container.xml
			if (!File.Exists(epubTempDir + "output\\META-INF\\container.xml"))
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.Encoding = new UTF8Encoding();

				using (XmlWriter container = XmlWriter.Create(epubTempDir + "output\\META-INF\\container.xml", settings))
				{
					container.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

					container.WriteStartElement("container", "urn:oasis:names:tc:opendocument:xmlns:container");
					container.WriteAttributeString("version", "1.0");
					
					container.WriteStartElement("rootfiles");
					
					container.WriteStartElement("rootfile");
					container.WriteAttributeString("full-path", "OEBPS/content.opf");
					container.WriteAttributeString("media-type", "application/oebps-package+xml");
					container.WriteEndElement();
					
					container.WriteEndElement();
					
					container.WriteEndElement();
					
					container.Flush();
					container.Close();
				}
			}
			
			if(!File.Exists(epubTempDir + "output\\META-INF\\com.apple.ibooks.display-options.xml"))
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.Encoding = new UTF8Encoding();
				
				using (XmlWriter fileWrite = XmlWriter.Create(epubTempDir + "output\\META-INF\\com.apple.ibooks.display-options.xml", settings))
				{
					fileWrite.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
					
					fileWrite.WriteStartElement("display_options");
					fileWrite.WriteStartElement("platform");
					
					fileWrite.WriteAttributeString("name", "*");
					fileWrite.WriteStartElement("option");
					fileWrite.WriteAttributeString("name", "specified-fonts");
					fileWrite.WriteString("true");
					fileWrite.WriteEndElement();
					
					fileWrite.WriteEndElement();
					fileWrite.WriteEndElement();
					
					fileWrite.Flush();
					fileWrite.Close();
				}
			}
		}

		public void CreateContentOPF(PackageHelper.ePubSettings ePubsetting)
		{
			// create content.opf
			if (!File.Exists(epubTempDir + "output\\OEBPS\\content.opf"))
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.Encoding = new UTF8Encoding();
				
				// First load the Metadata.xml file if it exists and populate the values from it into the new system.
				string page_progressionDirection = "ltr";
				MetaDataReader metaDataXml;
				try 
				{
					//Generated by the epub modifier tool
					XmlSerializer xsDeserializer = new XmlSerializer(typeof(MetaDataReader));
					using (TextReader textReader = new StreamReader(sourceDir + "OEBPS\\Metadata.xml"))
					{
						metaDataXml = (MetaDataReader) xsDeserializer.Deserialize(textReader);
					}
					
					if (metaDataXml != null)
					{
						// Any story direction other than HORIZONTAL is treated as right-to-left.
						page_progressionDirection = (metaDataXml.StoryDirection.Type == "HORIZONTAL") ? "ltr" : "rtl";
					}
				}
				catch(Exception) 
				{
					// dummy file. it will get replaced by the initialisation method below.
					metaDataXml = new MetaDataReader();					
				}

				using (XmlWriter content = XmlWriter.Create(epubTempDir + "output\\OEBPS\\content.opf", settings))
				{
					content.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
					
					//Write OPF Package Element attributes
					//version
					content.WriteStartElement("package","http://www.idpf.org/2007/opf");
					content.WriteStartAttribute("version");
					// The version is formatted with one decimal using the invariant culture. For
					// example, 3 becomes "3.0", never "3,0".
					content.WriteString(ePubsetting.version.ToString("0.0", CultureInfo.InvariantCulture));
					content.WriteEndAttribute();
					
					//unique-identifier
					content.WriteStartAttribute("unique-identifier");
					content.WriteString("bookid");
					content.WriteEndAttribute();
					// The prefix attribute declares the rendition: vocabulary used by the meta
					// properties written below. Only version 3 and later writes it.
					if(ePubsetting.version >= 3)
					{
						content.WriteAttributeString("prefix", "rendition: http://www.idpf.org/vocab/rendition/#  ibooks: http://vocabulary.itunes.apple.com/rdf/ibooks/vocabulary-extensions-1.0/");
					}
					
					//Write metadata
					content.WriteStartElement("metadata");
					
					//Write dc namespace and opf namespace
					
					content.WriteAttributeString("xmlns", "dc", null,"http://purl.org/dc/elements/1.1/");
					content.WriteAttributeString("xmlns", "opf", null,"http://www.idpf.org/2007/opf");
					
					//Get the metadataset and write to opf
					if (metaDataXml != null)
					{
						//Get title otherwise write null
						if (metaDataXml.BookTitle != null && 
						    metaDataXml.BookTitle.Name != null && metaDataXml.BookTitle.Name.Trim() != "")
						{
							content.WriteStartElement("dc","title", "http://purl.org/dc/elements/1.1/");
							content.WriteString(metaDataXml.BookTitle.Name);
							content.WriteEndElement();
						}
						else
						{
							content.WriteStartElement("dc","title", "http://purl.org/dc/elements/1.1/");
							content.WriteString("ePub made using GarriTor");
							content.WriteEndElement();
						}
						
						//Get author otherwise write null
						if (metaDataXml.BookCreator != null && 
						    metaDataXml.BookCreator.Author != null && metaDataXml.BookCreator.Author.Trim() != "")
						{
							content.WriteStartElement("dc","creator", "http://purl.org/dc/elements/1.1/");
							content.WriteString(metaDataXml.BookCreator.Author);
							content.WriteEndElement();
						}
						else
						{
							content.WriteStartElement("dc","creator", "http://purl.org/dc/elements/1.1/");
							content.WriteString("Author: GarriTor");
							content.WriteEndElement();
						}
						
						if (metaDataXml.BookIdentifier != null && 
						    metaDataXml.BookIdentifier.ISBN != null && metaDataXml.BookIdentifier.ISBN.Trim() != "")
						{
							content.WriteStartElement("dc","identifier", "http://purl.org/dc/elements/1.1/");
							//bookId attribute
							content.WriteStartAttribute("id");
							content.WriteString("bookid");
							content.WriteEndAttribute();
							//scheme attribute
							if(ePubsetting.version < 3)
							{
								content.WriteStartAttribute("opf", "scheme","http://www.idpf.org/2007/opf");
								content.WriteString("ISBN");
								content.WriteEndAttribute();
							}
							content.WriteString(metaDataXml.BookIdentifier.ISBN);
							content.WriteEndElement();
						}
						else
						{
							content.WriteStartElement("dc","identifier", "http://purl.org/dc/elements/1.1/");
							//bookId attribute
							content.WriteStartAttribute("id");
							content.WriteString("bookid");
							content.WriteEndAttribute();
							//scheme attribute
							if(ePubsetting.version < 3)
							{
								content.WriteStartAttribute("opf", "scheme","http://www.idpf.org/2007/opf");
								content.WriteString("ISBN");
								content.WriteEndAttribute();
							}
							// When no ISBN is given, a fixed placeholder identifier is used so
							// that unique-identifier "bookid" still resolves.
							content.WriteString("111-1-11-111111-1");
							content.WriteEndElement();
						}
						
						//Get publisher
						if (metaDataXml.BookPublisher != null && 
						    metaDataXml.BookPublisher.Name != null && metaDataXml.BookPublisher.Name.Trim() != "")
						{
							content.WriteStartElement("dc","publisher", "http://purl.org/dc/elements/1.1/");
							content.WriteString(metaDataXml.BookPublisher.Name);
							content.WriteEndElement();
						}
						else
						{
							content.WriteStartElement("dc","publisher", "http://purl.org/dc/elements/1.1/");
							content.WriteString("Publisher: GarriTor");
							content.WriteEndElement();
						}
						
						if (metaDataXml.BookDescription != null && 
						    metaDataXml.BookDescription.Text != null && metaDataXml.BookDescription.Text.Trim() != "")
						{
							content.WriteStartElement("dc","description", "http://purl.org/dc/elements/1.1/");
							content.WriteString(metaDataXml.BookDescription.Text);
							content.WriteEndElement();
						}
						else
						{
							content.WriteStartElement("dc","description", "http://purl.org/dc/elements/1.1/");
							content.WriteString("This is a sample book created using GarriTor");
							content.WriteEndElement();
						}

						if (metaDataXml.BookLanguage != null && 
						    metaDataXml.BookLanguage.Text != null && metaDataXml.BookLanguage.Text.Trim() != "")
						{
							content.WriteStartElement("dc","language", "http://purl.org/dc/elements/1.1/");
							content.WriteString(metaDataXml.BookLanguage.Text);
							content.WriteEndElement();
						}
						else
						{
							content.WriteStartElement("dc","language", "http://purl.org/dc/elements/1.1/");
							content.WriteString("en");
							content.WriteEndElement();
						}
						
						bool wroteSubject = false;
						// If no subject has non-blank text, the three default subjects are written
						// instead.
						foreach (Subject subject in metaDataXml.BookSubjects)
						{
							if (subject != null && subject.Keyword != null && subject.Keyword.Trim() != "")
							{
								content.WriteStartElement("dc", "subject", "http://purl.org/dc/elements/1.1/");
								content.WriteString(subject.Keyword.Trim());
								content.WriteEndElement();
								wroteSubject = true;
							}
						}
						if (wroteSubject == false)
						{
							content.WriteStartElement("dc","subject", "http://purl.org/dc/elements/1.1/");
							content.WriteString("epub");
							content.WriteEndElement();
							
							content.WriteStartElement("dc","subject", "http://purl.org/dc/elements/1.1/");
							content.WriteString("ebook");
							content.WriteEndElement();

							content.WriteStartElement("dc","subject", "http://purl.org/dc/elements/1.1/");
							content.WriteString("GarriTor");
							content.WriteEndElement();
						}
					}
					else 
					{
						//MetaData file is not present.
						//all blank strings will always return true to the missing data above apart from identifier
						content.WriteStartElement("dc","title", "http://purl.org/dc/elements/1.1/");
						content.WriteString("ePub made using GarriTor");
						content.WriteEndElement();
						
						content.WriteStartElement("dc","creator", "http://purl.org/dc/elements/1.1/");
						content.WriteString("Author: GarriTor");
						content.WriteEndElement();
						
						content.WriteStartElement("dc","identifier", "http://purl.org/dc/elements/1.1/");
						//bookId attribute
						content.WriteStartAttribute("id");
						content.WriteString("bookid");
						content.WriteEndAttribute();
						//scheme attribute
						if(ePubsetting.version < 3)
						{
							content.WriteStartAttribute("opf", "scheme","http://www.idpf.org/2007/opf");
							content.WriteString("ISBN");
							content.WriteEndAttribute();
						}
						content.WriteString("111-1-11-111111-1");
						content.WriteEndElement();
						
						content.WriteStartElement("dc","publisher", "http://purl.org/dc/elements/1.1/");
						content.WriteString("Publisher: GarriTor");
						content.WriteEndElement();
						
						content.WriteStartElement("dc","description", "http://purl.org/dc/elements/1.1/");
						content.WriteString("This is a sample book created using GarriTor");
						content.WriteEndElement();

						content.WriteStartElement("dc","language", "http://purl.org/dc/elements/1.1/");
						content.WriteString("en");
						content.WriteEndElement();

						content.WriteStartElement("dc","subject", "http://purl.org/dc/elements/1.1/");
						content.WriteString("epub, ebooks, alrarix, xpress");
						content.WriteEndElement();
						
					}
					
					//Mandatory Meta element dcterms:modified for ePub v3
					if(ePubsetting.version > 2)
					{
						content.WriteStartElement("meta");
						content.WriteStartAttribute("property");
						content.WriteString("dcterms:modified");
						content.WriteEndAttribute();
						// This is a UTC timestamp with second precision, for example
						// 2000-01-02T03:04:05Z.
						content.WriteString(DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
						content.WriteEndElement();
					}
					
					// [CQ 35237] Adding meta element that specifies the cover image to Kindle (and possibly
					// other code that expects an old style ePub).
					content.WriteStartElement("meta");
					content.WriteStartAttribute("name");
					content.WriteString("cover");
					content.WriteEndAttribute();
					content.WriteStartAttribute("content");
					content.WriteString("cover-image");
					content.WriteEndAttribute();
					content.WriteEndElement();

					if(ePubsetting.version >= 3)
					{
						//write the rendition layout meta
						content.WriteStartElement("meta");
						content.WriteStartAttribute("property");
						content.WriteString("rendition:layout");
						content.WriteEndAttribute();
						// Any nonzero value counts as fixed layout.
						content.WriteString(ePubsetting.mExportAsFixedLayout != 0 ? "pre-paginated" : "reflowable");
						content.WriteEndElement();

						//write the portrait landscape orientation
						content.WriteStartElement("meta");
						content.WriteStartAttribute("property");
						content.WriteString("rendition:orientation");
						content.WriteEndAttribute();
						// Values outside the enum fall to the default branch and are written as
						// "auto".
						PageOrientationType renditionOrientation = (PageOrientationType)ePubsetting.mRenditionOrientation;
						switch(renditionOrientation)
						{
							case PageOrientationType.kLandscape: 	content.WriteString("landscape"); 	break;
							case PageOrientationType.kPortriat: 	content.WriteString("portrait"); 	break;
							case PageOrientationType.kAuto:		
							default:					content.WriteString("auto"); 		break;
						}
						content.WriteEndElement();

						//write spread meta ' none or auto '
						content.WriteStartElement("meta");
						content.WriteStartAttribute("property");
						content.WriteString("rendition:spread");
						content.WriteEndAttribute();
						PageLayoutOptionType spreadOption = (PageLayoutOptionType)ePubsetting.mRenditionSpread;
						
						// Only a single-page layout turns spreads off. Auto, left-facing and
						// right-facing all write "auto".
						if(spreadOption == PageLayoutOptionType.kSinglePage)
						{
							content.WriteString("none"); 
						}
						else
						{
							content.WriteString("auto"); 
						}
						content.WriteEndElement();

						//If Export As 'kKindle'
						ExportContext exportAs = (ExportContext)(ePubsetting.mExportAsType);
						if(exportAs == ExportContext.kKindle)
						{
							//Write m.original-resolution meta
							
							content.WriteStartElement("meta");
							content.WriteAttributeString("name","original-resolution");
							// Example: a horizontal value of 1024 and a vertical value of 768 give
							// "1024x768".
							string originalResolution = ePubsetting.mOriginalHRes.ToString();
							originalResolution += "x";
							originalResolution += ePubsetting.mOriginalVRes.ToString();
							content.WriteAttributeString("content",originalResolution);
							content.WriteEndElement();
							
						}
					}
					
					//Finish writing meta element
					
					//write Generator meta element
					string contentGenerator = (metaDataXml.ContentGeneratorName != null && metaDataXml.ContentGeneratorName.Name != null) ? metaDataXml.ContentGeneratorName.Name : "GarriTor";
					
					content.WriteStartElement("meta");
					content.WriteAttributeString("name","generator");
					content.WriteAttributeString("content",contentGenerator);
					content.WriteEndElement();
					
					//finish writing metadata element
					content.WriteEndElement();
					
					//Write manifest
					content.WriteStartElement("manifest");
					
					//1. Write ncx item
					//For ePub v2 to be compatible to Reader apps. For ePub v3 EPF will ignore this.
					content.WriteStartElement("item");
					content.WriteStartAttribute("id");
					content.WriteString("ncx");
					content.WriteEndAttribute();
					content.WriteStartAttribute("href");
					content.WriteString("toc.ncx");
					content.WriteEndAttribute();
					content.WriteStartAttribute("media-type");
					content.WriteString("application/x-dtbncx+xml");
					content.WriteEndAttribute();
					content.WriteEndElement();
					
					//2. Add item for cover.xhtml
					content.WriteStartElement("item");
					content.WriteStartAttribute("id");
					content.WriteString("cover");
					content.WriteEndAttribute();
					content.WriteStartAttribute("href");
					content.WriteString("cover.xhtml");
					content.WriteEndAttribute();
					content.WriteStartAttribute("media-type");
					content.WriteString("application/xhtml+xml");
					content.WriteEndAttribute();
					content.WriteEndElement();

					//2a. Determine whether a blankpage.xhtml is needed for a Facing Page spread.
					bool rightPage = false;
					bool addBlankPage = false;
					PageLayoutOptionType renditionSpread = (PageLayoutOptionType)ePubsetting.mRenditionSpread;
					if(ePubsetting.version >= 3)
					{
						if(renditionSpread == PageLayoutOptionType.kLeftFacingPage)
						{
							addBlankPage = true;
							// Blank-page handling and spread properties only apply to version 3
							// and later. Otherwise addBlankPage stays false.
							rightPage = false;
						}
						else if(renditionSpread == PageLayoutOptionType.kRightFacingPage)
						{
							addBlankPage = true;
							rightPage = true;
						}
					}
					
					//3. Determine the cover image format and add the item entry
					string coverFile = "cover.png"; //name in case of image not found
					if (File.Exists(sourceDir + "OEBPS\\images\\cover.jpg"))
					{
						coverFile = "cover.jpg";
					}
					else if (File.Exists(sourceDir + "OEBPS\\images\\cover.gif"))
					{
						coverFile = "cover.gif";
					}
										
					// Mime keys carry the leading dot as returned by GetExtension, for example
					// ".jpg". If a suffix is missing from MediaTypes.xml the lookup gives null.
					string coverMime = mimeHash[Path.GetExtension(sourceDir + "OEBPS\\images\\" + coverFile).ToLower()] as string;

					content.WriteStartElement("item");
					content.WriteStartAttribute("id");
					content.WriteString("cover-image");
					content.WriteEndAttribute();
					content.WriteStartAttribute("href");
					content.WriteString("images/" + coverFile);
					content.WriteEndAttribute();
					content.WriteStartAttribute("media-type");
					content.WriteString(coverMime);
					content.WriteEndAttribute();
					content.WriteEndElement();

					//[CQ 36151] Write an 'nav' element for ePub v3. This is the mandatory file that EPF will use to determine
					//the chapters. If this element is not present than regardless of delivering a ncx file EPF will fail to recognise the book.
					if (File.Exists(epubTempDir + "output\\OEBPS\\nav.xhtml"))
					{
						content.WriteStartElement("item");
						content.WriteAttributeString("id", "nav");
						content.WriteAttributeString("href", "nav.xhtml");
						content.WriteAttributeString("media-type", "application/xhtml+xml");
						if (ePubsetting.version > 2)
						{
							content.WriteAttributeString("properties", "nav");
						}
						content.WriteEndElement();
					}

					//4. Add item for blankpage.xhtml when the spread starts on a right page.
					if(rightPage && addBlankPage)
					{
						content.WriteStartElement("item");
						content.WriteStartAttribute("id");
						content.WriteString("blankpage");
						content.WriteEndAttribute();
						content.WriteStartAttribute("href");
						content.WriteString("blankpage.xhtml");
						content.WriteEndAttribute();
						content.WriteStartAttribute("media-type");
						content.WriteString("application/xhtml+xml");
						content.WriteEndAttribute();
						content.WriteEndElement();
					}
					
					
					string[] allFiles = Directory.GetFiles(epubTempDir + "output\\OEBPS", "*", SearchOption.AllDirectories);
	
					int numberOfFlows = 0;
					foreach (string filePath in allFiles)
					{
						string fileName = Path.GetFileName(filePath).ToLower();
						// Files that are not flows get a random id, which is unique within this
						// package. Flow files instead keep their file name as id, because the
						// spine refers to them by name.
						string fileNameAsId = "navpoint-" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

						string relativeFilePath = FileUtility.GetRelativePath(filePath, epubTempDir + "output\\OEBPS\\");
						
						// Matching here uses the lower-cased name, so "FLOW_1.XHTML" also counts
						// as a flow.
						if (fileName.StartsWith("Flow_".ToLower()) && fileName.EndsWith("xhtml".ToLower()))
						{
							numberOfFlows ++;
							fileNameAsId = Path.GetFileNameWithoutExtension(filePath);
						}
						
						// These files already have fixed manifest items written above. Listing
						// them again would add duplicate hrefs.
						if ( fileName != "toc.ncx" && fileName != "nav.xhtml" && fileName != "cover.xhtml" 
						    && fileName != "cover.png" && fileName != "cover.jpg"
						    && fileName != "cover.gif" && fileName != "content.opf")
						{
							
							content.WriteStartElement("item");
							string fileMime = mimeHash[Path.GetExtension(filePath).ToLower()] as string;
							
							content.WriteAttributeString("id",fileNameAsId);
							content.WriteAttributeString("href",relativeFilePath);
							content.WriteStartAttribute("media-type");
							// Extensions that are not in the table are declared as
							// application/octet-stream.
							if(fileMime == null)
							{
								fileMime = "application/octet-stream";
							}
							content.WriteString(fileMime);
							content.WriteEndAttribute();
							
							if (ePubsetting.version > 2)
							{
								// In version 3 every flow is marked as scripted, and also as svg
								// when the text "<svg" appears anywhere in the file.
								if (fileName.StartsWith("Flow_".ToLower()) && fileName.EndsWith("xhtml".ToLower()))
								{
									// [CQ 36135] Write an svg property value if the file contains/links to svg content.
									if (FileUtility.FindInFile(filePath, "<svg"))
									{
										content.WriteAttributeString("properties", "svg scripted");
									}
									else
									{
										content.WriteAttributeString("properties", "scripted");
									}
								}
							}
							
							content.WriteEndElement();
						}
						
					}

					// finish writing manifest element
					content.WriteEndElement();
					
					//Add spine
					content.WriteStartElement("spine");
					//Add toc attribute - this value is fetched from reserved id we set for ncx above
					content.WriteStartAttribute("toc");					
					content.WriteString("ncx");
					content.WriteEndAttribute();
					
					//This came last. Order of elements is important
					if(ePubsetting.version > 2)
					{
						content.WriteAttributeString("page-progression-direction", page_progressionDirection);
					}
			
					content.WriteStartElement("itemref");
					content.WriteStartAttribute("idref");
					content.WriteString("cover");
					content.WriteEndAttribute();
					content.WriteStartAttribute("linear");
					content.WriteString("yes");
					content.WriteEndAttribute();
					content.WriteEndElement();
					
					// In reflowable books nav.xhtml is placed in the spine as non-linear.
					// Fixed-layout books leave it out of the reading order.
					if(ePubsetting.mExportAsFixedLayout == 0 && File.Exists(epubTempDir + "output\\OEBPS\\nav.xhtml"))
					{
						content.WriteStartElement("itemref");
						content.WriteAttributeString("idref", "nav");
						content.WriteAttributeString("linear", "no");
						content.WriteEndElement();
					}

					//Create and add blankpage.html before Flow files
					if(rightPage && addBlankPage)
					{
						// blankpage.xhtml is written only at this point, after the manifest scan
						// has run, so the scan never picks it up. Its manifest item is written
						// explicitly further up, under the same condition.
						CreateHTMLFile(ePubsetting, false);

						content.WriteStartElement("itemref");
						content.WriteStartAttribute("idref");
						content.WriteString("blankpage");
						content.WriteEndAttribute();
						content.WriteEndElement();
					}
					
					// Spine entries are rebuilt by index as Flow_0 to Flow_(n-1), where n is the
					// count of Flow_*.xhtml files found in the manifest scan. These ids only match
					// the manifest when the flow files are named with consecutive numbers from 0.
					for (int i = 0; i < numberOfFlows; i++)
					{
						content.WriteStartElement("itemref");
						content.WriteStartAttribute("idref");
						content.WriteString("Flow_" + i.ToString());
						content.WriteEndAttribute();
					
						if(addBlankPage)
						{
							content.WriteStartAttribute("properties");
							// Facing-page spreads alternate sides. rightPage flips after each
							// flow, so a right-facing start gives Flow_0 right, Flow_1 left,
							// Flow_2 right, and so on. The first half of the value is the same on
							// both branches.
							content.WriteString((rightPage ? "rendition:spread-both" : "rendition:spread-both") + " " +
							                    (rightPage ? "page-spread-right" : "page-spread-left"));
							rightPage = !rightPage;
							content.WriteEndAttribute();
						}
					
						content.WriteEndElement();
					}
					
					//finish spine
					content.WriteEndElement();
					
					//Add guide
					content.WriteStartElement("guide");
					//2. Add item for cover.xhtml
					content.WriteStartElement("reference");
					content.WriteStartAttribute("href");
					content.WriteString("cover.xhtml");
					content.WriteEndAttribute();
					content.WriteStartAttribute("type");
					content.WriteString("cover");
					content.WriteEndAttribute();
					content.WriteStartAttribute("title");
					content.WriteString("Cover");
					content.WriteEndAttribute();
					content.WriteEndElement();

					if (File.Exists(epubTempDir + "output\\OEBPS\\nav.xhtml"))
					{
						content.WriteStartElement("reference");
						content.WriteAttributeString("href", "nav.xhtml");
						content.WriteAttributeString("type", "toc");
						content.WriteAttributeString("title", "Table Of Contents");
						content.WriteEndElement();
					}

					//finish writing guide element
					content.WriteEndElement();
					
					content.Flush();
					content.Close();
				}
			}
		}
		
		public void GenerateEpubFile()
		{
			string zipFile = epubTempDir + Path.GetFileName(destFileName);
			// The archive is first built inside the per-package temp folder and copied to the
			// destination only after Close, so the destination never holds a half-written file.
			ZipStorer zip = ZipStorer.Create(zipFile, "");
			// Enable UTF-8
			zip.EncodeUTF8 = true;
			// order in which files are added is important.
			// mimetype should be the first one as metioned in the spec.

			// Add the 'mimetype' file
			zip.AddFile(ZipStorer.Compression.Store, epubTempDir + "output\\mimetype", "mimetype", "");

			// Add the files from the "META-INF" directory
			string[] files = Directory.GetFileSystemEntries(epubTempDir + "output\\META-INF");
			foreach (string file in files)
			{
				if (File.Exists(file))
				{
					zip.AddFile(ZipStorer.Compression.Store, file, "META-INF\\" + Path.GetFileName(file), "");
				}
			}
			
			// add the files from the "OEBPS" directory
			files = Directory.GetFileSystemEntries(epubTempDir + "output\\OEBPS");
			foreach (string file in files)
			{
				if (File.Exists(file))
				{
					zip.AddFile(ZipStorer.Compression.Store, file, "OEBPS\\" + Path.GetFileName(file), "");
				}
			}
			//files in images are directories. Handle then specially
			CopyImagesDir(zip, epubTempDir + "output\\OEBPS\\images");
			
			zip.Close();
			
			// Any existing file at the destination is overwritten.
			File.Copy(zipFile, destDir + destFileName, true);
			
			return;
			
		}
		
		void CopyImagesDir(ZipStorer zip, string sourceDirectory)
		{
			string[] files = Directory.GetFileSystemEntries(sourceDirectory);
			string relativePath = "OEBPS\\images\\";
			// If the path has no OEBPS\images segment, IndexOf returns -1 and Substring throws.
			// The catch then leaves the default prefix in place.
			int loc = sourceDirectory.IndexOf("OEBPS\\images");
			try 
			{
				relativePath = sourceDirectory.Substring(loc);
				// This ensures a separator comes between the folder prefix and the file name.
				if (relativePath[relativePath.Length - 1] != Path.DirectorySeparatorChar)
				{
					relativePath += Path.DirectorySeparatorChar;
				}
				
			} 
			catch (Exception) 
			{
			}
			
			foreach (string file in files)
			{
				// Subfolders are walked recursively, and each level computes its own archive
				// prefix from its full path.
				if (Directory.Exists(file))
				{
					CopyImagesDir(zip, file);
				}
				else if (File.Exists(file))
				{
					zip.AddFile(ZipStorer.Compression.Store, file, relativePath + Path.GetFileName(file), "");
				}
			}
		}

		void CollectInteractiveAssetsToPath(string path)
		{
			// The boxes which are currently flattened have old ids which will be used in the body text hence not changed.
			if (qxpAssets == null || qxpAssets.GetLength(0) < 1)
				return;

			// to ease search below, store asset paths for a given box id in a hash table
			Hashtable boxPathHash = new Hashtable();
			// use this to keep track of all assets to be collected
			ArrayList allPaths = new ArrayList();
			
			foreach (Asset asset in qxpAssets)
			{
				string[] assetPaths = asset.path;
				// A repeated boxID keeps only the last asset's paths in the table, but every path
				// still goes into allPaths.
				boxPathHash[asset.boxID] = assetPaths;
				
				foreach (string assetPath in assetPaths)
				{
					allPaths.Add(assetPath);
				}
			}


			ICollection boxIDs = boxPathHash.Keys;

			string[] uniqueAssets;
			// make sure there are no duplicate copies of the same asset
			ArrayList tempArray = new ArrayList();
			// Duplicate paths are removed in first-seen order, so each source file is copied only
			// once.
			for (int i = 0; i < allPaths.Count; i++)
			{
				if (!tempArray.Contains(allPaths[i]))
				{
					tempArray.Add(allPaths[i]);
				}
			}
			uniqueAssets = (string[])tempArray.ToArray(typeof(string));

			// make a copy of the assets array so that we can modify that as well.
			ArrayList xpressAssets = new ArrayList(qxpAssets);

			foreach (string assetPath in uniqueAssets)
			{
				// get a random name for the n'th asset
				string fileName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
				//append the file Name with "q" to make it look like famous names used by Alrarix for internal assets
				fileName = "q" + fileName;
				
				string ext = Path.GetExtension(assetPath);
				
				StringBuilder newPath = new StringBuilder(path);
				newPath.Append("\\" + fileName);
				if (ext.Length > 0)
				{
					newPath.Append(ext);
				}
				
				if (File.Exists(assetPath))
					File.Copy(assetPath, newPath.ToString());
				
				// Every box that refers to this source path is pointed at the same copied file.
				foreach (string boxID in boxIDs)
				{
					ArrayList boxAssets = new ArrayList((string[])boxPathHash[boxID]);
					
					bool arrayModified = false;
					
					for (int i = 0; i < boxAssets.Count; i++)
					{
						string boxAsset = (string)boxAssets[i];
						if (boxAsset.Equals(assetPath))
						{
							// Paths are stored relative to OEBPS, because they are written into
							// the body files.
							StringBuilder modifiedPath = new StringBuilder("images\\");
							modifiedPath.Append(Path.GetFileName(newPath.ToString()));

							// The path is relative, since the path is written into the body file later.
							boxAssets[i] = modifiedPath.ToString();
							
							arrayModified = true;
						}
					}
					
					// if the array was modified (i.e. if we found the corresponding boxID in the assetList), update the qxpAssets array
					if (arrayModified)
					{
						// update arrays in the hash table with modified local path
						for (int i = 0; i < xpressAssets.Count; i++)
						{
							Asset a = (Asset) xpressAssets[i];
							if (a.boxID.Equals(boxID))
							{
								a.path = (string[])boxAssets.ToArray(typeof(string));
							}
						}
					}
				}
			}

			//finally, write back to the initial array
			qxpAssets = (Asset[])xpressAssets.ToArray(typeof(Asset));
		}
		
		string[] AssetPathsForBoxID(string boxID)
		{
			// Null or empty box ids give null, the same as an unknown id.
			if (boxID == null || boxID.Length < 1)
				return null;
				
			foreach (Asset asset in qxpAssets)
			{
				if (asset.boxID.Equals(boxID))
					return asset.path;
			}
			
			return null;
		}
		
		bool UpdateHTMLForBoxesOfType(HTMLParser html, string[] boxes, eMediaType type)
		{
			// Returns false when there are no boxes. Otherwise it returns true unless an audio or
			// default update reports failure.
			if (boxes == null || boxes.GetLength(0) < 1)
				return false;

			bool retVal = true;
			foreach (string boxID in boxes)
			{
				string[] assetPaths = AssetPathsForBoxID(boxID);
				if (assetPaths != null && assetPaths.GetLength(0) > 0)
				{
					switch (type)
					{
						case eMediaType.kVideo:
						  // Lets add the single video path/source file to addititional data so that html parser can modify easily.
						  Hashtable HAdditionalData = new Hashtable();

						  // Only the first path of a box is used, for both video and audio.
						  StringBuilder assetPath = new StringBuilder(epubTempDir + "output\\OEBPS\\");
						  assetPath.Append(assetPaths[0]);						 

						  HAdditionalData.Add(ePropertyNames.kElementSource, assetPaths[0]);
						  html.UpdateVideoTagAttributesForBoxID(HAdditionalData, boxID);
						  break;

						case eMediaType.kAudio:
						default:
 							retVal &= html.UpdateSourcePathForBoxIDOfType(assetPaths[0], boxID, type);
 							break;
 					}
 				}
 			}
 			
 			return retVal;
 		}
		
		void UpdateInteractiveAssetsInFileAtPath(string newFilePath)
		{
			// Assets are classified into three media types for optimization and simplicity.
			// The HTML parser parses the html file and sets the path for each context respectively.
			
			HTMLParser html = new HTMLParser(newFilePath);

			string[] videoBoxes = html.VideoBoxes();
			UpdateHTMLForBoxesOfType(html, videoBoxes, eMediaType.kVideo);
			
			string[] audioBoxes = html.AudioBoxes();
			UpdateHTMLForBoxesOfType(html, audioBoxes, eMediaType.kAudio);
			
			// Edits stay in memory until Save writes them back to the copied file.
			html.Save();
		}

		public void CopyResources(PackageHelper.ePubSettings ePubsetting)
		{
			if(!Directory.Exists(epubTempDir + "output\\OEBPS\\images"))
			{
				Directory.CreateDirectory(epubTempDir + "output\\OEBPS\\images");
			}
			
			// Copy the assets from plugin to new directory
			FileUtility.CopyDirectory(sourceDir + "OEBPS\\images", epubTempDir + "output\\OEBPS\\images", false);

			// Copy the interactive assets into the book, so the Flow files can point at them.
			if (ePubsetting.mExportAsFixedLayout == 0)
			{
				CollectInteractiveAssetsToPath(epubTempDir + "output\\OEBPS\\images");
			}
			
			// Parse the HTML file and look for video tag and update source.
			// Copy any html file from plugin to new directory. ( Add new xhtml file)
			if (Directory.Exists(sourceDir + "OEBPS"))
			{
				string[] files = Directory.GetFileSystemEntries(sourceDir + "OEBPS");
				foreach (string file in files)
				{
					string name = Path.GetFileName(file);
					// Matching here is case-sensitive, unlike the manifest scan.
					if (name.StartsWith("Flow_") && name.EndsWith("xhtml"))
					{
						string newFilePath = epubTempDir + "output\\OEBPS\\" + Path.GetFileName(file);
						File.Copy(file, newFilePath, true);

						// Source paths for interactive assets are only rewritten for reflowable
						// output.
						if (ePubsetting.mExportAsFixedLayout == 0)
						{
							UpdateInteractiveAssetsInFileAtPath(newFilePath);	
						}
					}
					else if (name.EndsWith("css"))
					{
						string newFilePath = epubTempDir + "output\\OEBPS\\" + Path.GetFileName(file);
						File.Copy(file, newFilePath, true);	
					}
				}
			}

			// add custom toc.css
			if (File.Exists(appDir + "..\\..\\DigitalPublishing\\Templates\\css\\toc.css"))
			{
					File.Copy(appDir + "..\\..\\DigitalPublishing\\Templates\\css\\toc.css", epubTempDir+ "output\\OEBPS\\toc.css", true);
			}
		}

		public void CreateTableOfContents(uint version)
		{
			// if toc.ncx exits, it will be copied to the proper location.
			// if not, we will create a dummy file
			
			// copy the "nav.xhtml" file if it exists into the correct directory. This is a chapter list
			// metadata file that's used by EPF to parse the ePub ebook files. If this is not present
			// then even if we generate an Ncx file - it'll not work.
			if (File.Exists(sourceDir + "OEBPS\\nav.xhtml"))
			{
				File.Copy(sourceDir + "OEBPS\\nav.xhtml", epubTempDir + "output\\OEBPS\\nav.xhtml", true);
			}

			// The generated toc.ncx is only a placeholder, with one entry that points to the
			// cover.
			if (File.Exists(sourceDir + "OEBPS\\toc.ncx"))
			{
				File.Copy(sourceDir + "OEBPS\\toc.ncx", epubTempDir + "output\\OEBPS\\toc.ncx", true);
			}
			else 
			{
				// For ePub v3; This is kind of dummy file. EPF complains so for the time being its required
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.Encoding = new UTF8Encoding();
				
				using (XmlWriter tocWriter = XmlWriter.Create(epubTempDir + "output\\OEBPS\\toc.ncx", settings))
				{
					tocWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
					
					tocWriter.WriteStartElement("ncx", "http://www.daisy.org/z3986/2005/ncx/");
					tocWriter.WriteStartAttribute("version");
					tocWriter.WriteString("2005-1");
					tocWriter.WriteEndAttribute();
					
					//Add head element
					tocWriter.WriteStartElement("head");
					
					tocWriter.WriteStartElement("meta");
					tocWriter.WriteStartAttribute("name");
					tocWriter.WriteString("dtb:uid");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteStartAttribute("content");
					tocWriter.WriteString("urn:uuid:0cc33cbd-94e2-49c1-909a-72ae16bc2658");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteEndElement();
					
					tocWriter.WriteStartElement("meta");
					tocWriter.WriteStartAttribute("name");
					tocWriter.WriteString("dtb:depth");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteStartAttribute("content");
					tocWriter.WriteString("1");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteEndElement();
					
					tocWriter.WriteStartElement("meta");
					tocWriter.WriteStartAttribute("name");
					tocWriter.WriteString("dtb:totalPageCount");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteStartAttribute("content");
					tocWriter.WriteString("0");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteEndElement();
					
					tocWriter.WriteStartElement("meta");
					tocWriter.WriteStartAttribute("name");
					tocWriter.WriteString("dtb:maxPageNumber");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteStartAttribute("content");
					tocWriter.WriteString("0");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteEndElement();
					
					//finish writing head element
					tocWriter.WriteEndElement();
					
					//Add docTitle
					tocWriter.WriteStartElement("docTitle");
					tocWriter.WriteStartElement("text");
					tocWriter.WriteString("Hello World: My First EPUB");
					tocWriter.WriteEndElement();
					
					//Finish dotTitle element
					tocWriter.WriteEndElement();
					
					//Add navMap
					tocWriter.WriteStartElement("navMap");
					
					//Add navPoint
					tocWriter.WriteStartElement("navPoint");
					tocWriter.WriteStartAttribute("id");
					tocWriter.WriteString("cover");
					tocWriter.WriteEndAttribute();
					tocWriter.WriteStartAttribute("playOrder");
					tocWriter.WriteString("1");
					tocWriter.WriteEndAttribute();
					
					//Add navLabel
					tocWriter.WriteStartElement("navLabel");
					tocWriter.WriteStartElement("text");
					tocWriter.WriteString("Book Cover");
					tocWriter.WriteEndElement();
					tocWriter.WriteEndElement();
					
					//Add content
					tocWriter.WriteStartElement("content");
					tocWriter.WriteStartAttribute("src");
					tocWriter.WriteString("cover.xhtml");
					tocWriter.WriteEndAttribute();
					//Finish content element
					tocWriter.WriteEndElement();
					
					//Finish navpoint element
					tocWriter.WriteEndElement();
					
					//Finish navMap element
					tocWriter.WriteEndElement();
					
					tocWriter.Flush();
					tocWriter.Close();
				}
			}
		}
		
		public void CreateHTMLFile(PackageHelper.ePubSettings ePubsetting, bool addCover)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding();
			
			// The output file is always blankpage.xhtml. addCover only decides whether the body
			// holds the cover image placeholder.
			using (XmlWriter cover = XmlWriter.Create(epubTempDir + "output\\OEBPS\\blankpage.xhtml", settings))
			{
				cover.WriteStartElement("html","http://www.w3.org/1999/xhtml");
				
				cover.WriteStartElement("head");
				
				// add title
				cover.WriteStartElement("title");
				cover.WriteString("Cover");
				cover.WriteEndElement();
				
				// add style
				cover.WriteStartElement("style");
				cover.WriteAttributeString("type", "text/css");
				cover.WriteString("img { max-width: 100%; }");
				cover.WriteEndElement();
				
				//Mandatory meta element for fixed layout
				cover.WriteStartElement("meta");
				cover.WriteAttributeString("name", "viewport");
				// Example: resolutions of 768 and 1024 give "width=768,height=1024". Fixed-layout
				// pages need this viewport.
				string viewPorts = "width=";
				viewPorts += ePubsetting.mOriginalHRes.ToString();
				viewPorts += ",height=";
				viewPorts += ePubsetting.mOriginalVRes.ToString();
				
				cover.WriteAttributeString("content", viewPorts);
				cover.WriteEndElement();
		
				cover.WriteEndElement(); //We should be done here.
				
				//Write body section
				cover.WriteStartElement("body");
				if(addCover)
				{
					cover.WriteStartElement("div");
					cover.WriteAttributeString("id", "cover-image");
					cover.WriteStartElement("img");
					// Incorrect placeholder was causing double slash (//) error when ePub was published to Nook/B&N @CQ:34744
					cover.WriteAttributeString("src", "#COVERIMAGE#");
					cover.WriteAttributeString("alt", "Epub cover");
					cover.WriteEndElement();
					cover.WriteEndElement();
				}
				cover.WriteEndElement();
				
				cover.WriteEndElement(); //We should be done here.
				cover.Flush();
				cover.Close();
			}
		}
	} // end of EpubPackager class
} // end of namespace

/*
 * Maps a book metadata XML document onto objects for XmlSerializer. The root Metadata element
 * holds one child element per field, and each child class carries its value in a single XML
 * attribute, for example an Edition element with a Name attribute. MetaDataReader does no parsing
 * of its own: the serializer creates it through the parameterless constructor, then assigns each
 * property as it reads the matching element. Repeated Subject elements are the one list-valued
 * field; they are kept in an internal ArrayList and exposed as an array.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace PackagerInternal
{
    /// <summary>
    /// A child element absent from the input leaves its property null, so callers must check each
    /// property before reading its attribute value.
    /// </summary>
    [XmlRootAttribute("Metadata")]
    public class MetaDataReader
    {
        Edition bookTitle;
        [XmlElementAttribute("Edition")]
        public Edition BookTitle
        {
            get{ return bookTitle;}
            set{ bookTitle = value;}
        }
        
        Identifier bookIdentifier;
        [XmlElementAttribute("Identifier")]
        public Identifier BookIdentifier
        {
            get{ return bookIdentifier;}
            set{ bookIdentifier = value;}
        }
        
        Contributor bookCreator;
        [XmlElementAttribute("Contributor")]
        public Contributor BookCreator
        {
            get{ return bookCreator;}
            set{ bookCreator = value;}
        }
        
        Description bookDescription;
        [XmlElementAttribute("Description")]
        public Description BookDescription
        {
            get{ return bookDescription;}
            set{ bookDescription = value;}
        }
        
        Language bookLanguage;
        [XmlElementAttribute("Language")]
        public Language BookLanguage
        {
            get{ return bookLanguage;}
            set{ bookLanguage = value; }
        }
        
        Publisher bookPublisher;
        [XmlElementAttribute("Publisher")]
        public Publisher BookPublisher
        {
            get{ return bookPublisher;}
            set{ bookPublisher = value;}
        }
        
        StoryDirection storyDirection;
		[XmlElementAttribute("StoryDirection")]
		public StoryDirection StoryDirection
		{
			get{ return storyDirection;}
			set{ storyDirection = value;}
		}
		
		ProductName contentGeneratorName;
		[XmlElementAttribute("ProductName")]
		public ProductName ContentGeneratorName
		{
			get{ return contentGeneratorName;}
			set{ contentGeneratorName = value;}
		}
        
        /// <summary>
        /// Backing store for every Subject element. It is created in the constructor so the getter
        /// never sees null, and it keeps the order of assignment.
        /// </summary>
        ArrayList bookSubjectList;
        [XmlElementAttribute("Subject")]
        public Subject[] BookSubjects
        {
        	// Returns a fresh array copy on each call, so editing the returned array does not
        	// change the stored subjects. With no subjects it returns an empty array.
        	get
        	{
        		Subject[] subjects = new Subject[bookSubjectList.Count];
        		bookSubjectList.CopyTo(subjects);
        		return subjects;   
        	} 
            set
       		{
	           // A null assignment is ignored and keeps the current subjects. Otherwise the list
	           // is cleared and refilled, so assigning replaces rather than appends, and null
	           // entries inside the array are stored as they are.
	           if(value == null) return;
	           Subject[] subjects = value;
	           bookSubjectList.Clear();
	           foreach(Subject sub in subjects)
			   {
			   		bookSubjectList.Add(sub);	
			   }
        	}
        }
        
        /// <summary>
        /// The list must exist before the serializer or a caller touches BookSubjects, because the
        /// getter reads its Count.
        /// </summary>
        public MetaDataReader()
        {
        	 bookSubjectList = new ArrayList();
        }
    }

    [XmlType("Edition")]
    public class Edition
    {
        private string name;
        [XmlAttribute("Name")]
        public string Name
        {
            get{ return name; }
            set{ name = value; }
        }
    }

    [XmlType("Identifier")]
    public class Identifier
    {
        private string isbn;
        [XmlAttribute("ISBN")]
        public string ISBN
        {
            get{ return isbn; }
            set{ isbn = value; }
        }
    }

    [XmlType("Contributor")]
    public class Contributor
    {
        private string author;
        [XmlAttribute("Author")]
        public string Author
        {
            get{ return author; }
            set{ author = value; }
        }
    }

    [XmlType("Description")]
    public class Description
    {
        private string text;
        [XmlAttribute("Text")]
        public string Text
        {
            get{ return text; }
            set{ text = value; }
        }
    }

    [XmlType("Language")]
    public class Language
    {
        private string text;
        [XmlAttribute("Text")]
        public string Text
        {
            get{ return text; }
            set{ text = value; }
        }
    }

    [XmlType("Publisher")]
    public class Publisher
    {
        private string name;
        [XmlAttribute("Name")]
        public string Name
        {
            get{ return name; }
            set{ name = value; }
        }
    }
    [XmlType("ProductName")]
    public class ProductName
    {
        private string name;
        [XmlAttribute("Name")]
        public string Name
        {
            get{ return name; }
            set{ name = value; }
        }
    }
    [XmlType("Subject")]
    public class Subject
    {
        private string keywords;
        [XmlAttribute("Keyword")]
        public string Keyword
        {
            get{ return keywords; }
            set{ keywords = value; }
        }
    }
    
	[XmlType("StoryDirection")]
	public class StoryDirection
	{
		private string type;
		[XmlAttribute("Type")]
		public string Type
		{
			get{ return type; }
			set{ type = value; }
		}
	}
}

namespace ePubHTMLParser
{
    /// <summary>
    /// The kinds of interactive media that HTMLParser collects from a chapter.
    /// </summary>
    internal enum eMediaType
    {
        kVideo,
        kAudio
    }

    /// <summary>
    /// Keys of the hashtable that EpubPackager hands to HTMLParser.UpdateVideoTagAttributesForBoxID.
    /// </summary>
    internal enum ePropertyNames
    {
        kElementHeight,
        kElementWidth,
        kElementSizeType,
        kElementSource,
        kElementPoster
    }
}

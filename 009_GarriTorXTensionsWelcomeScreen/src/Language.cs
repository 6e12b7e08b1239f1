/*
 * Three separate numberings of languages: the feed languages, the host's XPressLang codes and
 * UILang codes. The host reports its language as an XPressLang number through OnLanguageChange,
 * and DynamicAreaController turns its language into a feed language with
 * Utils.ConvertXPressLangToRSSLang before asking RSSManager for channels. Members share names
 * across the enums but not values, so a cast from one enum to another keeps the number and lands
 * on a different language; for example, kLangGerman is 3 in XPressLang and 7 in UILang.
 */
namespace GarriTor.XTensions.WelcomeScreen
{
    //This enumeration is for RSSFeeds and other such feeds.
    public enum LANGUAGE
    {
        /// <summary>
        /// Values are implicit, 0 through 22 in declaration order, so DUTCHBELGIUM is 22; inserting
        /// a member anywhere but the end renumbers every member after it.
        /// </summary>
        US_ENGLISH = 0,
        INTERNATIONAL_ENGLISH,
        FRENCH,
        SPANISH,
        GERMAN,
        JAPANESE,
        ITALIAN,
        DUTCH,
        SWEDISH,
        SWISS_GERMAN,
        POLISH,
        RUSSIAN,
        KOREAN,
        SIMPLIFIED_CHINESE,
        TRADITIONAL_CHINESE,
        BRAZILIAN_PORTUGUESE,
        NORWEGIAN,
        PORTUGUESE,
        FINNISH,
        HUNGARIAN,
        CZECH,
        DANISH,
        DUTCHBELGIUM
    }

    internal enum XPressLang
    {
        /// <summary>
        /// Numbers are explicit and sparse, with gaps such as 26 to 32 and 57 to 67, so casting an
        /// int that falls in a gap gives an XPressLang with no name.
        /// </summary>
        kLangUSEnglish      = 0,
        kLangFrench         = 1,
        kLangBritishEnglish = 2,
        kLangGerman         = 3,
        kLangItalian        = 4,
        kLangDutch          = 5,
        kLangDutchBelgium   = 6,
        kLangSwedish        = 7,
        kLangSpanish        = 8,
        kLangDanish         = 9,
        kLangPortuguese     = 10,
        kLangCanFrench      = 11,
        kLangNorwegain      = 12,
        kLangISRAEL         = 13,
        kLangJapanese       = 14,
        kLangAUSEnglish     = 15,
        kLangArabic         = 16,
        kLangFinnish        = 17,
        kLangSwissFrench    = 18,
        kLangSwissGerman    = 19,
        kLangGREECE         = 20,
        kLangICELAND        = 21,
        kLangMALTA          = 22,
        kLangCYPRUS         = 23,
        kLangTURKEY         = 24,
        kLangYUGOCROATIAN   = 25,
        kLangINDIAHINDI     = 33,
        kLangPAKISTAN       = 34,
        kLangLITHUANIA      = 41,
        kLangPOLAND         = 42,
        kLangHUNGARY        = 43,
        kLangESTONIA        = 44,
        kLangLATVIA         = 45,
        kLangLAPLAND        = 46,
        kLangFAEROEISL      = 47,
        kLangIRAN           = 48,
        kLangRUSSIA         = 49,
        kLangIRELAND        = 50,
        kLangKorean         = 51,
        kLangChinese        = 52,
        kLangTAIWAN         = 53,
        kLangTHAILAND       = 54,
        kLangCzech          = 56,
        kLangCroatian       = 68,
        kLangBrazilianPortuguese = 71,
        kLangBelLuxFrench   = 98
    }

    //Secondary languge supported by DC
    internal enum UILang
    {
        /// <summary>
        /// Values are sparse and not in numeric order: kLangDutchBelgium, 2067, comes after 31748.
        /// </summary>
        kLangSimplChinese   = 4, /*Simplified Chinese*/
        kLangCzech          = 5,
        kLangDanish         = 6,
        kLangGerman         = 7,
        kLangSpanish        = 10,
        kLangFinnish        = 11,
        kLangFrench         = 12,
        kLangItalian        = 16,
        kLangJapanese       = 17,
        kLangKorean         = 18,
        kLangDutch          = 19,
        kLangNorwegian      = 20,
        kLangPolish         = 21,
        kLangRussian        = 25,
        kLangSwedish        = 29,
        kLangUSEnglish      = 1033,
        kLangBrazilianPortuguese    = 1046,
        kLangSwissGerman    = 2055,
        kLangBritishEnglish = 2057,
        kLangPortuguese     = 2070,
        kLangTraditionalChinese = 31748, /*Traditional Chinese*/
        kLangDutchBelgium = 2067
    }
}

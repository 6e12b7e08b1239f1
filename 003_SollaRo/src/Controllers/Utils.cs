/*
 * Static helpers for the controllers: turning a feed channel into action items, mapping XPress
 * language codes and system culture names to feed languages or UI cultures, and writing exceptions
 * to a log file. Each language mapper starts from US English and keeps it for any input it does
 * not list. LogException relies on LogFormattedError, which recurses through inner exceptions and
 * indents each nested level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SollaRo.ActionItems;
using SollaRo.RSS;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO;

namespace SollaRo.Controllers
{
    class Utils
    {
        /// <summary>
        /// Items is a deferred query, so the RSSItem objects are built while this loop runs; the
        /// array keeps the channel's item order and is empty for a channel with no items.
        /// </summary>
        internal static ActionItem[] ConvertToActionItem(RSSChannel channel)
        {
            List<ActionItem> list = new List<ActionItem>();
            foreach(RSSItem item in channel.Items)
            {
                OpenURLActionItem action = new OpenURLActionItem(item.Title, item.Link);
                // Media items keep the URL action but swap the kURL icon the constructor set for
                // kMedia.
                if (item.IsMedia)
                {
                    action.Icon = Icon.kMedia;
                }
                list.Add(action);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Maps an XPress language code to a LANGUAGE value as an int. Example: kLangSwissGerman
        /// (19) gives GERMAN (4); kLangKorean (51) is not listed and stays US_ENGLISH (0).
        /// </summary>
        internal static int ConvertXPressLangToRSSLang(int language)
        {
            LANGUAGE rssLanguage = LANGUAGE.US_ENGLISH;
            switch (language)
            {
                case (int)SollaRo.XPressLang.kLangUSEnglish:
                    rssLanguage = LANGUAGE.US_ENGLISH;
                    break;
                case (int)SollaRo.XPressLang.kLangBritishEnglish:
                    rssLanguage = LANGUAGE.INTERNATIONAL_ENGLISH;
                    break;
                case (int)SollaRo.XPressLang.kLangFrench:
                    rssLanguage = LANGUAGE.FRENCH;
                    break;
                case (int)SollaRo.XPressLang.kLangSpanish:
                    rssLanguage = LANGUAGE.SPANISH;
                    break;
                case (int)SollaRo.XPressLang.kLangGerman:
                    rssLanguage = LANGUAGE.GERMAN;
                    break;
                case (int)SollaRo.XPressLang.kLangJapanese:
                    rssLanguage = LANGUAGE.JAPANESE;
                    break;
                case (int)SollaRo.XPressLang.kLangSwissGerman:
                    rssLanguage = LANGUAGE.GERMAN;
                    break;
                // These codes have no feed of their own and share the international English feed.
                case (int)XPressLang.kLangItalian:
                case (int)XPressLang.kLangDutch:
                case (int)XPressLang.kLangDutchBelgium:
                case (int)XPressLang.kLangSwedish:
                case (int)XPressLang.kLangDanish:
                case (int)XPressLang.kLangPortuguese:
                case (int)XPressLang.kLangNorwegain:
                case (int)XPressLang.kLangPOLAND:
                case (int)XPressLang.kLangRUSSIA:
                case (int)XPressLang.kLangCzech:
                    rssLanguage = LANGUAGE.INTERNATIONAL_ENGLISH;
                    break;
            }
            return (int)rssLanguage;
        }

        /// <summary>
        /// Maps a culture name such as "fr-CA" to a LANGUAGE value by exact match or prefix, tested
        /// top to bottom, so en-US and en-PH are caught before the "en-" rule sends other English
        /// names to INTERNATIONAL_ENGLISH. Comparisons are case-sensitive: "en-us" gives
        /// INTERNATIONAL_ENGLISH, and a name with no hyphen such as "fr", or an unlisted one such
        /// as "pt-BR", stays US_ENGLISH.
        /// </summary>
        internal static int ConvertSystemLangToRSSLang(string language)
        {
            LANGUAGE rssLanguage = LANGUAGE.US_ENGLISH;

            if (language == "en-US" || language == "en-PH")   { rssLanguage = LANGUAGE.US_ENGLISH; }
            else if (language == "ja-JP")                     { rssLanguage = LANGUAGE.JAPANESE; }
            else if (language.StartsWith("fr-"))        { rssLanguage = LANGUAGE.FRENCH; }
            else if (language.StartsWith("es-"))        { rssLanguage = LANGUAGE.SPANISH; }
            else if (language.StartsWith("de-"))        { rssLanguage = LANGUAGE.GERMAN; }
            else if (language.StartsWith("en-") || 
                     language.StartsWith("it-") || 
                     language.StartsWith("nl-") ||
                     language.StartsWith("sv-") || 
                     language.StartsWith("pl-") || 
                     language.StartsWith("ru-"))        { rssLanguage = LANGUAGE.INTERNATIONAL_ENGLISH; }
            return (int)rssLanguage;
        }

        /// <summary>
        /// Maps an XPress language code to a UILang value and builds a CultureInfo from that value
        /// as a culture identifier. Codes it does not list, such as kLangCanFrench (11), and ints
        /// outside the enum fall back to kLangUSEnglish; a UILang value CultureInfo does not know
        /// makes the constructor throw.
        /// </summary>
        internal static CultureInfo ConvertXpressLangToUILang(int language)
        {
            UILang uilang = UILang.kLangUSEnglish;
            switch ((XPressLang)language)
            {
                case XPressLang.kLangChinese:
                    uilang = UILang.kLangSimplChinese;
                    break;
                case XPressLang.kLangCzech:
                    uilang = UILang.kLangCzech;
                    break;
                case XPressLang.kLangDanish:
                    uilang = UILang.kLangDanish;
                    break;
                case XPressLang.kLangGerman:
                    uilang = UILang.kLangGerman;
                    break;
                case XPressLang.kLangSpanish:
                    uilang = UILang.kLangSpanish;
                    break;
                case XPressLang.kLangFinnish:
                    uilang = UILang.kLangFinnish;
                    break;
                case XPressLang.kLangFrench:
                    uilang = UILang.kLangFrench;
                    break;
                case XPressLang.kLangItalian:
                    uilang = UILang.kLangItalian;
                    break;
                case XPressLang.kLangJapanese:
                    uilang = UILang.kLangJapanese;
                    break;
                case XPressLang.kLangKorean:
                    uilang = UILang.kLangKorean;
                    break;
                case XPressLang.kLangDutch:
                    uilang = UILang.kLangDutch;
                    break;
                case XPressLang.kLangNorwegain:
                    uilang = UILang.kLangNorwegian;
                    break;
                case XPressLang.kLangPOLAND:
                    uilang = UILang.kLangPolish;
                    break;
                case XPressLang.kLangPortuguese:
                    uilang = UILang.kLangPortuguese;
                    break;
                case XPressLang.kLangRUSSIA:
                    uilang = UILang.kLangRussian;
                    break;
                case XPressLang.kLangSwedish:
                    uilang = UILang.kLangSwedish;
                    break;
                case XPressLang.kLangUSEnglish:
                    uilang = UILang.kLangUSEnglish;
                    break;
                case XPressLang.kLangBrazilianPortuguese:
                    uilang = UILang.kLangBrazilianPortuguese;
                    break;
                case XPressLang.kLangSwissGerman:
                    uilang = UILang.kLangSwissGerman;
                    break;
                case XPressLang.kLangBritishEnglish:
                    uilang = UILang.kLangBritishEnglish;
                    break;
                case XPressLang.kLangTAIWAN:
                    uilang = UILang.kLangTraditionalChinese;
                    break;
                case XPressLang.kLangDutchBelgium:
                    uilang = UILang.kLangDutchBelgium;
                    break;
            }
            return new CultureInfo((int)uilang);
        }
        
        /// <summary>
        /// Appends one framed entry per call. The Log folder is created first when it is missing,
        /// because StreamWriter does not create directories.
        /// </summary>
        internal static void LogException(Exception ex)
        {
            // The log sits under the user's roaming application data folder; StreamWriter creates
            // the file when it is absent.
            string logFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Fabrikam\\Log\\QDConverter.log";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("********************************************************************************");
            // The '/' in this custom format is the current culture's date separator, so the stamp
            // may show another character.
            builder.AppendLine("Exception Log: " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            builder.AppendLine("********************************************************************************");
            builder.Append(LogFormattedError(ex, 0));
            builder.AppendLine("********************************************************************************");

            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            // The true argument appends, so earlier entries are kept.
            StreamWriter writer = new StreamWriter(logFile, true);
            writer.Write(builder);
            writer.Close();
        }

        /// <summary>
        /// Formats one exception and, recursively, its inner chain. Each level tabs every line of
        /// its own text, nested text included, so an exception at depth d ends up with d tabs: the
        /// top at level 0 has none, its inner one, and that one's inner two.
        /// </summary>
        internal static string LogFormattedError(Exception ex, int level)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(ex.Message);
            // TargetSite can be null, in which case the line ends after "function ".
            builder.AppendLine("Exception Thrown in function " + ex.TargetSite);
            builder.AppendLine(ex.StackTrace);
            if (ex.InnerException != null)
            { 
                builder.AppendLine(Environment.NewLine + "Inner Exception:"); 
                builder.Append(LogFormattedError(ex.InnerException, level + 1)); 
            }

            string tempString = builder.ToString();
            if (level > 0)
            {
                // Multiline makes ^ match at each line start, so the tab goes before the first
                // character of every line.
                tempString = Regex.Replace(tempString, "^(.)", "\t$1", RegexOptions.Multiline);
            }

            return tempString;
        }

    }
}

/*
 * Conversion and logging helpers for the controllers: they turn project lists and feed channels
 * into action items, map the host's language codes onto the feed's codes and onto .NET cultures,
 * and append formatted exception reports, inner exceptions indented, to a log file under the
 * user's application-data folder.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen.ActionItems;
    using GarriTor.XTensions.WelcomeScreen.Interface;
    using GarriTor.XTensions.WelcomeScreen.RSS;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.Versioning;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;

    internal class Utils
    {
        /// <summary>
        /// One RecentProjectsActionItem per project, in input order; an empty array gives an empty
        /// result.
        /// </summary>
        internal static ActionItem[] ConvertToActionItem(Project[] projList, QXPFacadeInterface facade)
        {
            List<ActionItem> list = new List<ActionItem>();
            foreach (Project project in projList)
            {
                list.Add(new RecentProjectsActionItem(project.mName, project.mPath, facade));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Enumerating Items here is when each RSSItem is built from its XML; every item becomes an
        /// OpenURLActionItem titled by the item and linked through GetWebLink.
        /// </summary>
        internal static ActionItem[] ConvertToActionItem(RSSChannel channel)
        {
            List<ActionItem> list = new List<ActionItem>();
            foreach (RSSItem item in channel.Items)
            {
                OpenURLActionItem action = new OpenURLActionItem(item.Title, GetWebLink(item.Link), Icon.kCircleArrow);
                if (item.IsMedia)
                {
                    action.Icon = Icon.kCircleArrow;
                }
                list.Add(action);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Accepts only absolute http or https addresses after trimming whitespace and returns
        /// Uri's canonical AbsoluteUri form; anything else, such as a relative path, an ftp address
        /// or null, gives null, which OpenURLActionItem.Execute then swallows.
        /// </summary>
        private static string GetWebLink(string link)
        {
            Uri uri;
            if ((link != null) && Uri.TryCreate(link.Trim(), UriKind.Absolute, out uri) &&
                ((uri.Scheme == Uri.UriSchemeHttp) || (uri.Scheme == Uri.UriSchemeHttps)))
            {
                return uri.AbsoluteUri;
            }
            return null;
        }

        /// <summary>
        /// Maps a host language to a feed language. Several European languages share international
        /// English, Swiss German joins German, and any value not listed, Chinese for instance,
        /// falls to US English.
        /// </summary>
        internal static int ConvertXPressLangToRSSLang(int language)
        {
            switch (language)
            {
                case (int)XPressLang.kLangUSEnglish:
                    return (int)LANGUAGE.US_ENGLISH;

                case (int)XPressLang.kLangFrench:
                    return (int)LANGUAGE.FRENCH;

                case (int)XPressLang.kLangGerman:
                    return (int)LANGUAGE.GERMAN;

                case (int)XPressLang.kLangSpanish:
                    return (int)LANGUAGE.SPANISH;

                case (int)XPressLang.kLangBritishEnglish:
                    return (int)LANGUAGE.INTERNATIONAL_ENGLISH;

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
                    return (int)LANGUAGE.INTERNATIONAL_ENGLISH;

                case (int)XPressLang.kLangJapanese:
                    return (int)LANGUAGE.JAPANESE;

                case (int)XPressLang.kLangSwissGerman:
                    return (int)LANGUAGE.GERMAN;
            }
            return (int)LANGUAGE.US_ENGLISH;
        }

        /// <summary>
        /// Casts to XPressLang and builds a CultureInfo from the matching UILang value used as a
        /// culture identifier; values with no case, including ones outside the enum, give the US
        /// English culture.
        /// </summary>
        internal static CultureInfo ConvertXpressLangToUILang(int language)
        {
            switch ((XPressLang)language)
            {
                case XPressLang.kLangChinese:
                    return new CultureInfo((int)UILang.kLangSimplChinese);

                case XPressLang.kLangCzech:
                    return new CultureInfo((int)UILang.kLangCzech);

                case XPressLang.kLangDanish:
                    return new CultureInfo((int)UILang.kLangDanish);

                case XPressLang.kLangGerman:
                    return new CultureInfo((int)UILang.kLangGerman);

                case XPressLang.kLangSpanish:
                    return new CultureInfo((int)UILang.kLangSpanish);

                case XPressLang.kLangFinnish:
                    return new CultureInfo((int)UILang.kLangFinnish);

                case XPressLang.kLangFrench:
                    return new CultureInfo((int)UILang.kLangFrench);

                case XPressLang.kLangItalian:
                    return new CultureInfo((int)UILang.kLangItalian);

                case XPressLang.kLangJapanese:
                    return new CultureInfo((int)UILang.kLangJapanese);

                case XPressLang.kLangKorean:
                    return new CultureInfo((int)UILang.kLangKorean);

                case XPressLang.kLangDutch:
                    return new CultureInfo((int)UILang.kLangDutch);

                case XPressLang.kLangNorwegain:
                    return new CultureInfo((int)UILang.kLangNorwegian);

                case XPressLang.kLangPOLAND:
                    return new CultureInfo((int)UILang.kLangPolish);

                case XPressLang.kLangPortuguese:
                    return new CultureInfo((int)UILang.kLangPortuguese);

                case XPressLang.kLangRUSSIA:
                    return new CultureInfo((int)UILang.kLangRussian);

                case XPressLang.kLangSwedish:
                    return new CultureInfo((int)UILang.kLangSwedish);

                case XPressLang.kLangUSEnglish:
                    return new CultureInfo((int)UILang.kLangUSEnglish);

                case XPressLang.kLangBrazilianPortuguese:
                    return new CultureInfo((int)UILang.kLangBrazilianPortuguese);

                case XPressLang.kLangSwissGerman:
                    return new CultureInfo((int)UILang.kLangSwissGerman);

                case XPressLang.kLangBritishEnglish:
                    return new CultureInfo((int)UILang.kLangBritishEnglish);

                case XPressLang.kLangTAIWAN:
                    return new CultureInfo((int)UILang.kLangTraditionalChinese);

                case XPressLang.kLangDutchBelgium:
                    return new CultureInfo((int)UILang.kLangDutchBelgium);
            }
            return new CultureInfo((int)UILang.kLangUSEnglish);
        }

        /// <summary>
        /// Appends rather than overwrites, since the StreamWriter is opened with append true. A
        /// report is a starred header with the local time, the formatted exception chain, and a
        /// closing row of stars.
        /// </summary>
        internal static void LogException(Exception ex)
        {
            // The file sits in a fixed subfolder of the roaming application-data folder, joined by
            // plain string concatenation with backslashes.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Northwind\Log\WelcomeScreenXT.log";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("********************************************************************************");
            builder.AppendLine("Exception Log: " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            builder.AppendLine("********************************************************************************");
            builder.Append(LogFormattedError(ex, 0));
            builder.AppendLine("********************************************************************************");
            // StreamWriter creates no folders, so the Log folder is made first when it is new.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            StreamWriter writer = new StreamWriter(path, true);
            writer.Write(builder);
            writer.Close();
        }

        /// <summary>
        /// Recursive: each inner exception is formatted one level deeper and appended under an
        /// Inner Exception heading. At any level above zero the whole text, nested part included,
        /// gets a tab before each line, so depth n ends with n tabs; for outer, inner and innermost
        /// exceptions the inner lines carry one tab and the innermost two.
        /// </summary>
        internal static string LogFormattedError(Exception ex, int level)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(ex.Message);
            // TargetSite may be null, and then the line simply ends after the word function.
            builder.AppendLine("Exception Thrown in function " + ex.TargetSite);
            builder.AppendLine(ex.StackTrace);
            if (ex.InnerException != null)
            {
                builder.AppendLine(Environment.NewLine + "Inner Exception:");
                builder.Append(LogFormattedError(ex.InnerException, level + 1));
            }
            string str = builder.ToString();
            if (level > 0)
            {
                // Multiline makes ^ match at each line start; the dot needs one character other
                // than a line feed there, so a line that is only a line feed gets no tab, and ${1}
                // puts the matched character back after the tab.
                str = Regex.Replace(str, "^(.)", "\t${1}", RegexOptions.Multiline);
            }
            return str;
        }
    }
}

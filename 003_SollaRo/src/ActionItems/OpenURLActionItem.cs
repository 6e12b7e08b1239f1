/*
 * List entry showing the URL icon that, when executed, hands its link to the shell to open, but
 * only an absolute http or https link.
 */
using System;

namespace SollaRo.ActionItems
{
    class OpenURLActionItem : ActionItem
    {
        public OpenURLActionItem(string title, string link)
            : base(title)
        {
            mLink = link;
            Icon = SollaRo.Icon.kURL;
        }

        string mLink;

        public override void Execute()
        {
            // Process.Start failures are swallowed, so a link that cannot be opened does nothing.
            try
            {
                Uri uri;
                if (Uri.TryCreate(mLink, UriKind.Absolute, out uri) &&
                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(uri.AbsoluteUri);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

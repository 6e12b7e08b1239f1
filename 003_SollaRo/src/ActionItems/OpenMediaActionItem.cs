/*
 * List entry holding a title and a media link; its icon is left at kNone.
 */
namespace SollaRo.ActionItems
{
    class OpenMediaActionItem: ActionItem
    {
        public OpenMediaActionItem(string title, string link)
            : base(title)
        {
            mLink = link;
        }

        string mLink;

        public override void Execute() { }
    }
}

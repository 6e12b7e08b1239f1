/*
 * Fills the documentation list with one entry that opens the Documents folder next to the host
 * executable.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.ActionItems;
    using GarriTor.XTensions.WelcomeScreen.Resources;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Controls;

    internal class OpenDocsController : ListController
    {
        public OpenDocsController(ListBox listBox, int language) : base(listBox, language)
        {
            // The base constructor does not fill the list, so it is filled here once the base has
            // stored the ListBox and language.
            base.PopulateListBox();
        }

        protected override ActionItem[] GetActionItems()
        {
            ActionItem[] itemArray = new ActionItem[1];
            string directoryName = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // Appends the separator only when a directory was found: a host in C:\App gives
            // C:\App\Documents; otherwise the bare relative name Documents is used.
            directoryName = !string.IsNullOrEmpty(directoryName) ? directoryName + Path.DirectorySeparatorChar : "";
            itemArray[0] = new OpenURLActionItem(StringResources.OpenDocumentationLabel, directoryName + "Documents", Icon.kFolder);
            return itemArray;
        }
    }
}

/*
 * Glyph for an action item; kNone (0) is an item's default.
 */
namespace SollaRo
{
    public enum Icon
    {
        kNone = 0,
        kFolder,
        kURL,
        kMedia,
        kProject,
        kLibrary,
        kHelp
    }
}

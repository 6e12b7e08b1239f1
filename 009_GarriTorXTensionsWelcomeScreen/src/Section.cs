/*
 * Feed area; DynamicAreaController asks RSSManager for channels of its section.
 */
namespace GarriTor.XTensions.WelcomeScreen
{
    public enum Section
    {
        SectionA = 0,
        SectionB
    }
}

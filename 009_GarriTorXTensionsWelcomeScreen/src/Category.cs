/*
 * Feed channel kinds; DynamicAreaController asks RSSManager for AppFeed channels.
 */
namespace GarriTor.XTensions.WelcomeScreen
{
    public enum Category
    {
        RSSFeed = 0,
        AppFeed = 1
    }
}

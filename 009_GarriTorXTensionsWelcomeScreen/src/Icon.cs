/*
 * Pictures an ActionItem can show; RecentProjectsActionItem sets kProject.
 */
namespace GarriTor.XTensions.WelcomeScreen
{
    public enum Icon
    {
        kNone = 0,
        kCircleArrow,
        kFolder,
        kProject,
        kLibrary
    }
}

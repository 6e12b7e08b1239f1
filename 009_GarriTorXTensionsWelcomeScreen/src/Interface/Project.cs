namespace GarriTor.XTensions.WelcomeScreen.Interface
{
    /// <summary>
    /// A project the host lists: its name as shown and the path it opens from.
    /// </summary>
    public struct Project
    {
        public string mName;
        public string mPath;
    }
}

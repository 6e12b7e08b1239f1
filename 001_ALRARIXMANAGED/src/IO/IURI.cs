namespace ALRARIX.MANAGED.IO
{
    /// <summary>
    /// A location as scheme, host, port and path. A "file" location names a file or folder on this
    /// machine by its path.
    /// </summary>
    public class IURI
    {
        private string mScheme;
        private string mHost;
        private int mPort;
        private string mPath;

        public IURI(string scheme, string host, int port, string path)
        {
            mScheme = scheme;
            mHost = host;
            mPort = port;
            mPath = path;
        }

        /// <summary>
        /// The engine's string for the path; the caller releases it.
        /// </summary>
        internal unsafe ALRARIX.STRING.CoreString* CreatePathString()
        {
            return NativeMethods.CoreStringCreate(mPath);
        }
    }
}

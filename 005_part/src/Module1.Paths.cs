internal partial class Module1 {
    /// <summary>
    /// Reads the path up to its first zero character, so the engine's string must be
    /// zero-terminated after its text.
    /// </summary>
    internal static unsafe System.IO.DirectoryInfo GetDirectoryInfo(ALRARIX.FILE_SYS.WDir* This) {
        return new System.IO.DirectoryInfo(new string((char*)CoreStringData(This->mPath)));
    }

    internal static unsafe System.IO.FileInfo GetFileInfo(ALRARIX.FILE_SYS.WFile* This) {
        return new System.IO.FileInfo(new string((char*)CoreStringData(This->mPath)));
    }

    /// <summary>
    /// Writes the folder of the kind that dir names into the container, zero-terminated. Returns 0,
    /// or 2 when the kind is unknown or the path with its terminator is longer than size.
    /// </summary>
    internal static unsafe int GetSystemDirectoryWithSize(ALRARIX.FILE_SYS.SystemDirContainer* This, int size, ALRARIX.SystemDirKind* dir) {
        string path;
        // An unknown kind returns 2 before anything is written into the container.
        switch (*dir) {
            case ALRARIX.SystemDirKind.kTempDirectory:
                path = System.IO.Path.GetTempPath();
                break;
            case ALRARIX.SystemDirKind.kDocumentsDirectory:
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                break;
            case ALRARIX.SystemDirKind.kApplicationDataDirectory:
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                break;
            case ALRARIX.SystemDirKind.kDesktopDirectory:
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                break;
            default:
                return 2;
        }
        // One slot is kept for the terminator: with size 10, a 9-character path fits, while a
        // 10-character path needs 11 and returns 2, leaving the container untouched.
        if (path.Length + 1 > size) {
            return 2;
        }
        for (int i = 0; i < path.Length; i++) {
            This->mPath[i] = path[i];
        }
        // Callers such as ApplicationInitialize read mPath with new string(char*), which stops
        // only at this zero.
        This->mPath[path.Length] = 0;
        return 0;
    }
}

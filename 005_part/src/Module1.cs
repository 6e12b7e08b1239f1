internal partial class Module1 {
    /// <summary>
    /// The engine's string data, zero-terminated UTF-16.
    /// </summary>
    internal static unsafe ushort* CoreStringData(ALRARIX.STRING.CoreString* This) {
        // Returns the native buffer as is; CopyFile reads it up to the zero terminator through new
        // string(char*).
        return NativeMethods.CoreStringData(This);
    }

    /// <summary>
    /// U1 marshals the bool as a single byte, as on every bool-returning method here; this one
    /// answers true for any WDir without consulting the file system.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDirectory(ALRARIX.FILE_SYS.WDir* This) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFile(ALRARIX.FILE_SYS.WDir* This) {
        return false;
    }

    internal static unsafe int CreateDirectory(ALRARIX.FILE_SYS.WDir* This) {
        // The result stays 11 if anything inside the try throws, is set to 10 when the directory
        // already exists, and to 0 only after a successful create.
        int retVal = 11;
        // GetDirectoryInfo runs before the try, so anything it throws leaves this method uncaught.
        System.IO.DirectoryInfo di = GetDirectoryInfo(This);
        try {
            if ((di.Exists == false)) {
                // DirectoryInfo.Create also creates any missing parent directories on the path.
                di.Create();
                retVal = 0;
            }
            else {
                retVal = 10;
            }
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    internal static unsafe int DeleteDirectory(ALRARIX.FILE_SYS.WDir* This) {
        int retVal = 8;
        System.IO.DirectoryInfo di = GetDirectoryInfo(This);
        try {
            // Recursive delete removes all contents; a missing directory throws, so the method
            // then returns 8 instead of 0.
            di.Delete(true);
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DirectoryExists(ALRARIX.FILE_SYS.WDir* This) {
        bool ret = false;
        System.IO.DirectoryInfo di = GetDirectoryInfo(This);
        try {
            // Exists yields false rather than throwing for a missing or inaccessible path, so the
            // catch is rarely reached.
            ret = di.Exists;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return ret;
    }

    internal static unsafe int IsDirectoryHidden(ALRARIX.FILE_SYS.WDir* This, byte* hidden) {
        int retVal = 2;
        System.IO.DirectoryInfo di = GetDirectoryInfo(This);
        try {
            // Reading Attributes on a missing directory throws, which leaves *hidden unwritten and
            // returns 2; callers must check the result before reading the byte.
            if (((di.Attributes 
                        & System.IO.FileAttributes.Hidden) 
                        == System.IO.FileAttributes.Hidden)) {
                *hidden = 1;
            }
            else {
                *hidden = 0;
            }
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    internal static unsafe int GetDirectorySize(ALRARIX.FILE_SYS.WDir* This, ulong* size) {
        *size = 0;
        return 0;
    }

    internal static unsafe int CreateFile(ALRARIX.FILE_SYS.WFile* This) {
        int retVal = 17;
        System.IO.FileInfo fi = GetFileInfo(This);
        try {
            // An existing file is deleted first, so the call always ends with an empty file and
            // returns 0 on success.
            if (fi.Exists) {
                fi.Delete();
            }
            // Create returns an open FileStream; closing it at once releases the handle so later
            // calls can open or delete the file.
            fi.Create().Close();
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    internal static unsafe int DeleteFile(ALRARIX.FILE_SYS.WFile* This) {
        int retVal = 13;
        System.IO.FileInfo fi = GetFileInfo(This);
        try {
            // A file that is already absent still counts as success and returns 0.
            if (fi.Exists) {
                fi.Delete();
            }
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    internal static unsafe int CopyFile(ALRARIX.FILE_SYS.WFile* This, ALRARIX.STRING.CoreString* dstPath) {
        int retVal = 18;
        System.IO.FileInfo fi = GetFileInfo(This);
        try {
            // The destination is the engine string read up to its terminator.
            string dstPathStr = new string((char*)CoreStringData(dstPath));
            // CopyTo without the overwrite flag throws when the destination exists, giving result
            // 18.
            fi.CopyTo(dstPathStr);
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FileExists(ALRARIX.FILE_SYS.WFile* This) {
        bool ret = false;
        System.IO.FileInfo fi = GetFileInfo(This);
        try {
            ret = fi.Exists;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return ret;
    }

    internal static unsafe int IsFileHidden(ALRARIX.FILE_SYS.WFile* This, byte* hidden) {
        int retVal = 2;
        System.IO.FileInfo fi = GetFileInfo(This);
        try {
            if (((fi.Attributes 
                        & System.IO.FileAttributes.Hidden) 
                        == System.IO.FileAttributes.Hidden)) {
                *hidden = 1;
            }
            else {
                *hidden = 0;
            }
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFileDirectory(ALRARIX.FILE_SYS.WFile* This) {
        bool ret = false;
        System.IO.FileInfo fi = GetFileInfo(This);
        try {
            // FileInfo reflects whatever entry is at the path, so a directory there reports the
            // Directory flag.
            ret = ((fi.Attributes 
                        & System.IO.FileAttributes.Directory) 
                        == System.IO.FileAttributes.Directory);
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return ret;
    }

    internal static unsafe int GetFileSize(ALRARIX.FILE_SYS.WFile* This, ulong* size) {
        int retVal = 2;
        System.IO.FileInfo fi = GetFileInfo(This);
        // Length throws for a missing path or a directory, leaving *size unchanged and returning
        // 2; a valid length is never negative, so the ulong cast keeps its value.
        try {
            *size = ((ulong)(fi.Length));
            retVal = 0;
        }
        catch (System.Exception e) {
            System.Console.WriteLine(e);
        }
        return retVal;
    }

    internal static unsafe int GetSystemDirectory(ALRARIX.FILE_SYS.SystemDirContainer* This, ALRARIX.SystemDirKind* dir) {
        // Differs from GetSystemDirectoryWithSize only by fixing its second argument at 1024.
        return GetSystemDirectoryWithSize(This, 1024, dir);
    }
}

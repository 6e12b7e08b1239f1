// Stand-in for the native layout engine: its types, as unmanaged structs, in the ALRARIX namespaces
// that the managed wrappers point at. The engine itself is a host program and is not rebuilt; these
// hold what the stand-in's functions (NativeMethods.cs) need, and the types that nothing in this
// project opens are left empty.
namespace ALRARIX
{
    /// <summary>Where Module1.GetSystemDirectory finds a folder.</summary>
    public enum SystemDirKind
    {
        kTempDirectory = 0,
        kDocumentsDirectory,
        kApplicationDataDirectory,
        kDesktopDirectory
    }

    /// <summary>A list of engine objects, each one referenced by the list.</summary>
    public unsafe struct ICollection
    {
        public uint mCount;
        public void** mItems;
    }

    /// <summary>The export-layouts command: the layouts of an open project to write to a location.</summary>
    public unsafe struct ICommand
    {
        public LAYOUTENGINE.PROJECT.IProject* mProject;
        public ICollection* mLayouts;
        public STRING.CoreString* mDestination;
    }
}

namespace ALRARIX.STRING
{
    /// <summary>The engine's string: zero-terminated UTF-16 and its length.</summary>
    public unsafe struct CoreString
    {
        public ushort* mData;
        public int mLength;
    }
}

namespace ALRARIX.FILE_SYS
{
    public unsafe struct WDir
    {
        public STRING.CoreString* mPath;
    }

    public unsafe struct WFile
    {
        public STRING.CoreString* mPath;
    }

    /// <summary>The buffer that Module1.GetSystemDirectory writes a folder's path into.</summary>
    public unsafe struct SystemDirContainer
    {
        public fixed ushort mPath[1024];
    }
}

namespace ALRARIX.COREREGISTRY
{
    public struct ICoreRegistry { }
}

namespace ALRARIX.LAYOUTENGINE
{
    public unsafe struct IApplication
    {
        public int mInitialized;
        public STRING.CoreString* mWorkingDirectory;
        public STRING.CoreString* mPreferencesDirectory;
        /// <summary>The open projects, each one referenced by this list.</summary>
        public ICollection* mProjects;
    }
}

namespace ALRARIX.LAYOUTENGINE.PROJECT
{
    public unsafe struct IProjectCommandsFactory
    {
        public IApplication* mApplication;
    }

    /// <summary>An open project: its file, its type line and its layouts.</summary>
    public unsafe struct IProject
    {
        public STRING.CoreString* mPath;
        public STRING.CoreString* mFileType;
        public ICollection* mLayouts;
    }

    public unsafe struct ILayout
    {
        /// <summary>A four-character code, 'XDOC' for print and 'XAPS' for AppStudio.</summary>
        public uint mMediaType;
        public STRING.CoreString* mName;
    }

    public struct ILayoutView { }
    public struct IPrintLayout { }
    public struct IPrintPage { }
    public struct IPrintSpread { }
}

namespace ALRARIX.LAYOUTENGINE.ASSETSPACE
{
    public struct IAssetBN { }
    public struct IAssetBullet { }
    public struct IAssetCharStyle { }
    public struct IAssetDB { }
    public struct IAssetNumbering { }
    public struct IAssetSpaceCommandsFactory { }
    public struct IStylingRule { }
    public struct IStylingRuleCommandsFactory { }
}

namespace ALRARIX.LAYOUTENGINE.BOX
{
    public struct IBox { }
}

namespace ALRARIX.LAYOUTENGINE.NUMBERINGPOLICY
{
    public struct INumberingPolicy { }
    public struct INumberingPolicyRegistry { }
}

namespace ALRARIX.LAYOUTENGINE.STORY
{
    public struct IStoryRun { }
}

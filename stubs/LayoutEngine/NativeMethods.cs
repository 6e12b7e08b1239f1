// Stand-in for the native layout engine's functions, the ones that the managed wrappers and Module1
// call. The engine is a host program and is not rebuilt: this keeps projects as small text files of
// its own, whose first line is the project's type ("Project ", "Document ", "Template  ",
// "Library ") and whose other lines are its layouts, "<four-char media type> <name>". Opening reads
// such a file, and the export command writes the chosen layouts to a new one through Module1's file
// services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ALRARIX;
using ALRARIX.FILE_SYS;
using ALRARIX.LAYOUTENGINE;
using ALRARIX.LAYOUTENGINE.PROJECT;
using ALRARIX.STRING;

internal static unsafe class NativeMethods
{
    internal static readonly object engine = new object();

    // Every engine object carries a reference count; the last Release frees it, after what it owns.
    private static readonly Dictionary<IntPtr, int> references = new Dictionary<IntPtr, int>();
    private static readonly Dictionary<IntPtr, Action> owned = new Dictionary<IntPtr, Action>();

    private static readonly string[] projectTypes = { "Project ", "Document ", "Template  ", "Library " };

    internal static T* New<T>(Action freeOwned = null) where T : unmanaged
    {
        IntPtr memory = Marshal.AllocHGlobal(sizeof(T));
        *(T*)memory = default(T);
        lock (engine)
        {
            references[memory] = 1;
            if (freeOwned != null)
                owned[memory] = freeOwned;
        }
        return (T*)memory;
    }

    internal static void AddRef(void* engineObject)
    {
        lock (engine)
        {
            if (references.ContainsKey((IntPtr)engineObject))
                references[(IntPtr)engineObject]++;
        }
    }

    internal static void Release(void* engineObject)
    {
        IntPtr memory = (IntPtr)engineObject;
        Action freeOwned = null;
        lock (engine)
        {
            if (!references.ContainsKey(memory) || --references[memory] > 0)
                return;
            references.Remove(memory);
            if (owned.TryGetValue(memory, out freeOwned))
                owned.Remove(memory);
        }
        if (freeOwned != null)
            freeOwned();
        Marshal.FreeHGlobal(memory);
    }

    #region Strings

    internal static CoreString* CoreStringCreate(string text)
    {
        IntPtr data = Marshal.StringToHGlobalUni(text);
        CoreString* coreString = New<CoreString>(() => Marshal.FreeHGlobal(data));
        coreString->mData = (ushort*)data;
        coreString->mLength = text.Length;
        return coreString;
    }

    internal static ushort* CoreStringData(CoreString* coreString)
    {
        return coreString->mData;
    }

    internal static string CoreStringText(CoreString* coreString)
    {
        return coreString == null ? null : new string((char*)coreString->mData, 0, coreString->mLength);
    }

    #endregion

    #region Collections

    internal static ICollection* CollectionCreate()
    {
        ICollection* collection = null;
        collection = New<ICollection>(() =>
        {
            for (uint i = 0; i < collection->mCount; i++)
                Release(collection->mItems[i]);
            if (collection->mItems != null)
                Marshal.FreeHGlobal((IntPtr)collection->mItems);
        });
        return collection;
    }

    /// <summary>The collection takes its own reference to the item.</summary>
    internal static void CollectionAdd(ICollection* collection, void* item)
    {
        IntPtr size = (IntPtr)((collection->mCount + 1) * sizeof(void*));
        collection->mItems = (void**)(collection->mItems == null ? Marshal.AllocHGlobal(size) : Marshal.ReAllocHGlobal((IntPtr)collection->mItems, size));
        collection->mItems[collection->mCount++] = item;
        AddRef(item);
    }

    internal static bool CollectionContains(ICollection* collection, void* item)
    {
        for (uint i = 0; i < collection->mCount; i++)
            if (collection->mItems[i] == item)
                return true;
        return false;
    }

    internal static bool CollectionRemove(ICollection* collection, void* item)
    {
        for (uint i = 0; i < collection->mCount; i++)
        {
            if (collection->mItems[i] != item)
                continue;
            collection->mItems[i] = collection->mItems[--collection->mCount];
            Release(item);
            return true;
        }
        return false;
    }

    #endregion

    #region Core registry

    internal static ALRARIX.COREREGISTRY.ICoreRegistry* CoreRegistryCreateObject()
    {
        return New<ALRARIX.COREREGISTRY.ICoreRegistry>();
    }

    #endregion

    #region Application

    internal static IApplication* application;

    /// <summary>Run when the module unloads: the engine drops its own application.</summary>
    internal static void FreeApplication(object source, EventArgs arguments)
    {
        lock (engine)
        {
            if (application == null)
                return;
            ApplicationDeinitialize(application);
            Release(application);
            application = null;
        }
    }

    /// <summary>
    /// With no working folder, the engine works in the host's temp folder, which it asks Module1 for.
    /// </summary>
    internal static bool ApplicationInitialize(IApplication* app, CoreString* workingDirectory, CoreString* preferencesDirectory)
    {
        lock (engine)
        {
            if (app->mInitialized != 0)
                return true;
            string working = CoreStringText(workingDirectory);
            if (working == null)
            {
                SystemDirContainer container;
                SystemDirKind kind = SystemDirKind.kTempDirectory;
                if (Module1.GetSystemDirectory(&container, &kind) != 0)
                    return false;
                working = new string((char*)container.mPath);
            }
            app->mWorkingDirectory = CoreStringCreate(working);
            app->mPreferencesDirectory = preferencesDirectory == null ? null : CoreStringCreate(CoreStringText(preferencesDirectory));
            app->mProjects = CollectionCreate();
            app->mInitialized = 1;
            return true;
        }
    }

    /// <summary>Closes every open project.</summary>
    internal static bool ApplicationDeinitialize(IApplication* app)
    {
        lock (engine)
        {
            if (app->mInitialized == 0)
                return false;
            Release(app->mProjects);
            Release(app->mWorkingDirectory);
            if (app->mPreferencesDirectory != null)
                Release(app->mPreferencesDirectory);
            app->mProjects = null;
            app->mWorkingDirectory = app->mPreferencesDirectory = null;
            app->mInitialized = 0;
            return true;
        }
    }

    #endregion

    #region Projects

    internal static IProjectCommandsFactory* ProjectCommandsFactoryCreate(IApplication* app)
    {
        IProjectCommandsFactory* factory = New<IProjectCommandsFactory>(() => Release(app));
        factory->mApplication = app;
        AddRef(app);
        return factory;
    }

    private static string[] ReadProjectFile(IProjectCommandsFactory* factory, CoreString* path)
    {
        if (factory->mApplication->mInitialized == 0)
            return null;
        try
        {
            return File.ReadAllLines(CoreStringText(path), Encoding.UTF8);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>The first line of the file; null when the file can't be read.</summary>
    internal static CoreString* GetFileType(IProjectCommandsFactory* factory, CoreString* path)
    {
        string[] lines = ReadProjectFile(factory, path);
        return lines == null ? null : CoreStringCreate(lines.Length > 0 ? lines[0] : "");
    }

    /// <summary>
    /// Opens the project that the file holds; null when the file can't be read, its type is unknown
    /// or a layout line has no four-character media type.
    /// </summary>
    internal static IProject* OpenProjectFromLocation(IProjectCommandsFactory* factory, CoreString* path, uint options)
    {
        string[] lines = ReadProjectFile(factory, path);
        if (lines == null || lines.Length == 0 || Array.IndexOf(projectTypes, lines[0]) < 0)
            return null;

        List<string> layoutLines = new List<string>();
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
                continue;
            // The media type packs into four bytes, so its characters must be ASCII.
            if (lines[i].Length < 4 || lines[i].Substring(0, 4).Any(c => c > 0x7F)
                || (lines[i].Length > 4 && lines[i][4] != ' '))
                return null;
            layoutLines.Add(lines[i]);
        }

        IProject* project = null;
        project = New<IProject>(() =>
        {
            Release(project->mPath);
            Release(project->mFileType);
            Release(project->mLayouts);
        });
        project->mPath = CoreStringCreate(CoreStringText(path));
        project->mFileType = CoreStringCreate(lines[0]);
        project->mLayouts = CollectionCreate();
        foreach (string line in layoutLines)
        {
            ILayout* layout = null;
            layout = New<ILayout>(() => Release(layout->mName));
            layout->mMediaType = (uint)(line[0] << 24 | line[1] << 16 | line[2] << 8 | line[3]);
            layout->mName = CoreStringCreate(line.Length > 5 ? line.Substring(5) : "");
            CollectionAdd(project->mLayouts, layout);
            Release(layout);
        }

        lock (engine)
            CollectionAdd(factory->mApplication->mProjects, project);
        return project;
    }

    internal static bool CloseProject(IProjectCommandsFactory* factory, IProject* project)
    {
        lock (engine)
            return factory->mApplication->mInitialized != 0 && CollectionRemove(factory->mApplication->mProjects, project);
    }

    internal static uint ProjectGetLayoutCount(IProject* project)
    {
        return project->mLayouts->mCount;
    }

    /// <summary>The layout, with a reference for the caller; null past the last layout.</summary>
    internal static ILayout* ProjectGetLayoutByIndex(IProject* project, uint index)
    {
        if (index >= project->mLayouts->mCount)
            return null;
        ILayout* layout = (ILayout*)project->mLayouts->mItems[index];
        AddRef(layout);
        return layout;
    }

    internal static uint LayoutGetMediaType(ILayout* layout)
    {
        return layout->mMediaType;
    }

    #endregion

    #region Export command

    /// <summary>
    /// A command that writes the given layouts of an open project to destination; null when the
    /// project is not open or a layout is not one of its own.
    /// </summary>
    internal static ICommand* CreateExportLayoutsCommand(IProjectCommandsFactory* factory, IProject* project, ICollection* layouts, CoreString* destination)
    {
        lock (engine)
        {
            if (factory->mApplication->mInitialized == 0 || !CollectionContains(factory->mApplication->mProjects, project))
                return null;
            for (uint i = 0; i < layouts->mCount; i++)
                if (!CollectionContains(project->mLayouts, layouts->mItems[i]))
                    return null;

            ICommand* command = null;
            command = New<ICommand>(() =>
            {
                Release(command->mProject);
                Release(command->mLayouts);
                Release(command->mDestination);
            });
            command->mProject = project;
            command->mLayouts = layouts;
            command->mDestination = CoreStringCreate(CoreStringText(destination));
            AddRef(project);
            AddRef(layouts);
            return command;
        }
    }

    /// <summary>Its project is still open and the destination is another file than the project's own.</summary>
    internal static bool CommandCanExecute(ICommand* command)
    {
        lock (engine)
        {
            string destination = CoreStringText(command->mDestination);
            return application != null && application->mInitialized != 0 && CollectionContains(application->mProjects, command->mProject)
                && destination.Length > 0
                && !string.Equals(Path.GetFullPath(destination), Path.GetFullPath(CoreStringText(command->mProject->mPath)), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Writes the project's type and the command's layouts to the destination, making its folder
    /// and the file through Module1's file services.
    /// </summary>
    internal static ALRARIX.MANAGED.COMMON.ErrorCode CommandExecute(ICommand* command)
    {
        if (!CommandCanExecute(command))
            return ALRARIX.MANAGED.COMMON.ErrorCode.kErr_CannotExecute;

        string destination = CoreStringText(command->mDestination);
        StringBuilder content = new StringBuilder(CoreStringText(command->mProject->mFileType)).Append('\n');
        for (uint i = 0; i < command->mLayouts->mCount; i++)
        {
            ILayout* layout = (ILayout*)command->mLayouts->mItems[i];
            uint code = layout->mMediaType;
            content.Append((char)(code >> 24)).Append((char)(code >> 16 & 0xFF)).Append((char)(code >> 8 & 0xFF)).Append((char)(code & 0xFF));
            content.Append(' ').Append(CoreStringText(layout->mName)).Append('\n');
        }

        WDir folder;
        WFile file;
        folder.mPath = CoreStringCreate(Path.GetDirectoryName(Path.GetFullPath(destination)));
        file.mPath = CoreStringCreate(destination);
        try
        {
            if (!Module1.DirectoryExists(&folder) && Module1.CreateDirectory(&folder) != 0)
                return ALRARIX.MANAGED.COMMON.ErrorCode.kErr_WriteFailed;
            if (Module1.CreateFile(&file) != 0)
                return ALRARIX.MANAGED.COMMON.ErrorCode.kErr_WriteFailed;
            // The file services make the file; the engine writes its content.
            File.AppendAllText(destination, content.ToString(), new UTF8Encoding(false));
            return ALRARIX.MANAGED.COMMON.ErrorCode.kNoErr;
        }
        catch (Exception)
        {
            return ALRARIX.MANAGED.COMMON.ErrorCode.kErr_WriteFailed;
        }
        finally
        {
            Release(folder.mPath);
            Release(file.mPath);
        }
    }

    #endregion
}

internal partial class Module1
{
    /// <summary>The engine's one application, with a reference for the caller.</summary>
    internal static unsafe IApplication* GetApplication()
    {
        lock (NativeMethods.engine)
        {
            if (NativeMethods.application == null)
            {
                NativeMethods.application = NativeMethods.New<IApplication>();
                ModuleSupport.ModuleUninitializer._ModuleUninitializer.AddHandler(NativeMethods.FreeApplication);
            }
            NativeMethods.AddRef(NativeMethods.application);
            return NativeMethods.application;
        }
    }

    /// <summary>An exception_ptr holds a referenced engine exception; a copy takes its own reference.</summary>
    internal static unsafe void __ExceptionPtrCopy(std.exception_ptr* target, std.exception_ptr* source)
    {
        *(void**)target = *(void**)source;
        NativeMethods.AddRef(*(void**)target);
    }

    internal static unsafe void __ExceptionPtrDestroy(std.exception_ptr* pointer)
    {
        NativeMethods.Release(*(void**)pointer);
        *(void**)pointer = null;
    }
}

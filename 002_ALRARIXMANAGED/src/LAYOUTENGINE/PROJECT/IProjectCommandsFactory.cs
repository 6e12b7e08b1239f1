using System;
using System.Collections.Generic;

using ALRARIX.MANAGED;
using ALRARIX.MANAGED.IO;

namespace ALRARIX.MANAGED.LAYOUTENGINE.PROJECT
{
    public partial class IProjectCommandsFactory : IObject, IDisposable
    {
        /// <summary>
        /// The engine's factory for the application, made by the constructor.
        /// </summary>
        public unsafe ALRARIX.LAYOUTENGINE.PROJECT.IProjectCommandsFactory* mWrappedObject;

        public unsafe IProjectCommandsFactory()
        {
            ALRARIX.LAYOUTENGINE.IApplication* application = Module1.GetApplication();
            this.mWrappedObject = NativeMethods.ProjectCommandsFactoryCreate(application);
            NativeMethods.Release(application);
        }

        public override unsafe void* GetBase()
        {
            return mWrappedObject;
        }

        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.IProjectCommandsFactory*)baseP;
        }

        /// <summary>
        /// The type of the project at location, as its file states it ("Project ", "Document ",
        /// "Template  ", "Library "); empty when the file can't be read.
        /// </summary>
        public unsafe string GetFileType(IURI location)
        {
            ALRARIX.STRING.CoreString* path = location.CreatePathString();
            ALRARIX.STRING.CoreString* fileType = NativeMethods.GetFileType(mWrappedObject, path);
            NativeMethods.Release(path);
            if (fileType == null)
                return string.Empty;
            string text = NativeMethods.CoreStringText(fileType);
            NativeMethods.Release(fileType);
            return text;
        }

        /// <summary>
        /// Opens the project at location into project; false, with project left as it was, when it
        /// can't be opened. options are ProjectOpenOptions flags.
        /// </summary>
        public unsafe bool OpenProjectFromLocation(IURI location, uint options, ref IProject project)
        {
            ALRARIX.STRING.CoreString* path = location.CreatePathString();
            ALRARIX.LAYOUTENGINE.PROJECT.IProject* opened = NativeMethods.OpenProjectFromLocation(mWrappedObject, path, options);
            NativeMethods.Release(path);
            if (opened == null)
                return false;
            project = new IProject();
            project.SetBase(opened);
            return true;
        }

        /// <summary>
        /// Makes the command that writes the given layouts of project to location; false when the
        /// project is not open or a layout is not its own.
        /// </summary>
        public unsafe bool CreateExportLayoutsCommand(IProject project, List<ILayout> layouts, IURI location, ref ISaveCommand command)
        {
            ALRARIX.ICollection* collection = NativeMethods.CollectionCreate();
            foreach (ILayout layout in layouts)
                NativeMethods.CollectionAdd(collection, layout.GetBase());
            ALRARIX.STRING.CoreString* path = location.CreatePathString();
            ALRARIX.ICommand* created = NativeMethods.CreateExportLayoutsCommand(mWrappedObject, project.mWrappedObject, collection, path);
            NativeMethods.Release(path);
            NativeMethods.Release(collection);
            if (created == null)
                return false;
            command = new ISaveCommand();
            command.SetBase(created);
            return true;
        }

        /// <summary>
        /// Closes an open project; false when it was not open.
        /// </summary>
        public unsafe bool CloseProject(IProject project)
        {
            return NativeMethods.CloseProject(mWrappedObject, project.mWrappedObject);
        }

        /// <summary>
        /// The native object is deleted only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteWrappedObject();
            }
        }

        public override sealed void Dispose()
        {
            Dispose(true /* disposing */);
            // Called after the native delete so no finalizer runs on this wrapper.
            GC.SuppressFinalize(this);
        }
    };
}

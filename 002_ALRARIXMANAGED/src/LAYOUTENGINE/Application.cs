/*
 * Declares an abstract provider of working and preferences directories, and a managed IApplication
 * that, when constructed, fetches the native application pointer and then initializes the core
 * registry and IO libraries. Disposal calls DeleteWrappedObject and then suppresses finalization.
 */
using System;

using ALRARIX;
using ALRARIX.MANAGED;
using ALRARIX.MANAGED.IO;

namespace ALRARIX.MANAGED.LAYOUTENGINE
{
    /// <summary>
    /// Implementers return both directories as IURI values; nothing in this file calls them.
    /// </summary>
    public abstract class IApplicationConfiguration
    {
        abstract public IURI GetWorkingDirectory();
        abstract public IURI GetPreferencesDirectory();
    };

    public partial class IApplication : IObject, IDisposable
    {
        public unsafe ALRARIX.LAYOUTENGINE.IApplication* mWrappedObject;

        public unsafe IApplication()
        {
            // Unlike most wrappers this pointer is fetched rather than left null; afterwards the
            // core registry's Init runs first and its result is passed to the IO library's Init.
            mWrappedObject = Module1.GetApplication();
            // Initialize our dependencies, and make sure they outlive us.
            ALRARIX.MANAGED.IO.Library.Init(ALRARIX.MANAGED.COREREGISTRY.Library.Init());
        }

        public override unsafe void* GetBase()
        {
            return mWrappedObject;
        }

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
            GC.SuppressFinalize(this);
        }
    };
}

/*
 * Holds a native IAssetSpaceCommandsFactory pointer, exposes it through GetBase, and disposes by
 * calling DeleteWrappedObject.
 */
using System;

using ALRARIX.MANAGED;

namespace ALRARIX.MANAGED.LAYOUTENGINE.ASSETSPACE
{
    public partial class IAssetSpaceCommandsFactory : IObject, IDisposable
    {
        /// <summary>
        /// No constructor is declared here, so the field is null by default until something assigns
        /// it.
        /// </summary>
        public unsafe ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetSpaceCommandsFactory* mWrappedObject;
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

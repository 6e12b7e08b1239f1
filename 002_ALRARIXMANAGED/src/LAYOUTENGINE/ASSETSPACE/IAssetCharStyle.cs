/*
 * Pairs a managed object with a native IAssetCharStyle pointer: GetBase exposes the pointer as
 * void*, and Dispose routes cleanup through DeleteWrappedObject.
 */
using System;

using ALRARIX.MANAGED;
using ALRARIX.MANAGED.COMMON;

namespace ALRARIX.MANAGED.LAYOUTENGINE.ASSETSPACE
{
    public partial class IAssetCharStyle : IObject, IDisposable
    {
        public unsafe ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetCharStyle* mWrappedObject;

        public unsafe IAssetCharStyle()
        {
            this.mWrappedObject = null;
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

        /// <summary>
        /// Sealed override of IObject's Dispose, so subclasses can change cleanup only through
        /// Dispose(bool); SuppressFinalize comes after the cleanup call.
        /// </summary>
        public override sealed void Dispose()
        {
            Dispose(true /* disposing */);
            GC.SuppressFinalize(this);
        }
    };
}

/*
 * Keeps a native ILayout pointer, returns it untyped through GetBase, and on Dispose hands cleanup
 * to DeleteWrappedObject.
 */
using System;

using ALRARIX.MANAGED;

namespace ALRARIX.MANAGED.LAYOUTENGINE.PROJECT
{
    public partial class ILayout : IObject, IDisposable
    {
        public unsafe ALRARIX.LAYOUTENGINE.PROJECT.ILayout* mWrappedObject;

        public unsafe ILayout()
        {
            // Starts null; GetBase returns null until the public field is set.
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

        public override sealed void Dispose()
        {
            Dispose(true /* disposing */);
            GC.SuppressFinalize(this);
        }
    };
}

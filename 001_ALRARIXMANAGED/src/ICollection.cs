/*
 * Wraps a native collection pointer and frees it through the standard Dispose pattern, which hands
 * it back using DeleteWrappedObject from the base class.
 */
using System;
using System.Collections.Generic;

namespace ALRARIX.MANAGED
{
    unsafe public partial class ICollection : IObject, IDisposable
    {
        /// <summary>
        /// Starts null, so GetBase returns null until a pointer is assigned.
        /// </summary>
        unsafe public ALRARIX.ICollection* mWrappedObject = null;

        public override unsafe void* GetBase()
        {
            return mWrappedObject;
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false, nothing is released.
            if (disposing)
            {
                DeleteWrappedObject();
            }
        }

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
    }
}

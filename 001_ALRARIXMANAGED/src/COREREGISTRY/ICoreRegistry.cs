/*
 * Wraps a native core registry object whose pointer is obtained when the wrapper is constructed
 * and returned from GetBase.
 */
namespace ALRARIX.MANAGED.COREREGISTRY
{
    unsafe public partial class ICoreRegistry: IObject
    {
        public ALRARIX.COREREGISTRY.ICoreRegistry* mWrappedObject;

        unsafe public ICoreRegistry()
            :
            base()
        {
            // The native create function runs once per constructed wrapper.
            mWrappedObject = NativeMethods.CoreRegistryCreateObject();
        }

        #region IObject

        public override unsafe void* GetBase()
        {
            return mWrappedObject;
        }

        #endregion IObject
    }
}

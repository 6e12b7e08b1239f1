/*
 * Holds a native command pointer and returns it from GetBase for IObject callers.
 */
namespace ALRARIX.MANAGED
{
    unsafe public partial class ICommand : IObject
    {
        unsafe public ALRARIX.ICommand* mWrappedObject;

        #region IObject

        public override unsafe void* GetBase()
        {
            return mWrappedObject;
        }

        #endregion IObject
    }
}

/*
 * Binds managed wrappers to native engine objects. Each SetBase casts the untyped pointer to its
 * own native interface and keeps it as the target of later calls, and ICommand forwards its calls
 * through NativeMethods.
 */
using ALRARIX.MANAGED.COMMON;

namespace ALRARIX.MANAGED
{
    unsafe public partial class ICollection
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.ICollection*)baseP;
        }
    }

    unsafe public partial class ICommand
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.ICommand*)baseP;
        }

        public bool CanExecute()
        {
            // A null pointer answers false here without any native call.
            return mWrappedObject != null && NativeMethods.CommandCanExecute(mWrappedObject);
        }

        public ErrorCode Execute()
        {
            return NativeMethods.CommandExecute(mWrappedObject);
        }
    }
}

namespace ALRARIX.MANAGED.COREREGISTRY
{
    unsafe public partial class ICoreRegistry
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.COREREGISTRY.ICoreRegistry*)baseP;
        }
    }
}

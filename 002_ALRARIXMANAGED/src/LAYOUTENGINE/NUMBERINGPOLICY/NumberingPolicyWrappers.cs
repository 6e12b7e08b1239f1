/*
 * Binds the numbering-policy and registry wrappers to their native objects: SetBase casts the
 * given pointer, unchecked, to the native interface of the same name and stores it.
 */
namespace ALRARIX.MANAGED.LAYOUTENGINE.NUMBERINGPOLICY
{
    public partial class INumberingPolicy
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.NUMBERINGPOLICY.INumberingPolicy*)baseP;
        }
    };

    public partial class INumberingPolicyRegistry
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.NUMBERINGPOLICY.INumberingPolicyRegistry*)baseP;
        }
    };
}

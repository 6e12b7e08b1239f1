/*
 * Binds IBox to its native object by casting the pointer SetBase receives.
 */
namespace ALRARIX.MANAGED.LAYOUTENGINE.BOX
{
    public partial class IBox
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.BOX.IBox*)baseP;
        }
    };
}

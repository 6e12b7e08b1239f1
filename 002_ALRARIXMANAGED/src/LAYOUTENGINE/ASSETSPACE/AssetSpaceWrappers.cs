/*
 * Gives each asset-space wrapper its SetBase, which casts the pointer handed in to the native
 * interface of the same name in ALRARIX.LAYOUTENGINE.ASSETSPACE and stores it in mWrappedObject,
 * replacing the pointer held before. The cast is not checked, so a caller must pass a pointer to
 * an object of that exact native interface. SetBase only stores the pointer and does nothing to
 * the old one, so a caller that replaces a pointer deals with the previous one itself, as
 * IProject.GetLayoutByIndex does by passing it to Release first.
 */
namespace ALRARIX.MANAGED.LAYOUTENGINE.ASSETSPACE
{
    public partial class IAssetBN
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetBN*)baseP;
        }
    };

    public partial class IAssetBullet
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetBullet*)baseP;
        }
    };

    public partial class IAssetCharStyle
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetCharStyle*)baseP;
        }
    };

    public partial class IAssetDB
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetDB*)baseP;
        }
    };

    public partial class IAssetNumbering
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetNumbering*)baseP;
        }
    };

    public partial class IAssetSpaceCommandsFactory
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IAssetSpaceCommandsFactory*)baseP;
        }
    };

    public partial class IStylingRule
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IStylingRule*)baseP;
        }
    };

    public partial class IStylingRuleCommandsFactory
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.ASSETSPACE.IStylingRuleCommandsFactory*)baseP;
        }
    };
}

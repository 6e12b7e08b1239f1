/*
 * Binds the project, layout, page and spread wrappers to their native objects through SetBase, and
 * gives IProject and ILayout calls that forward to NativeMethods. A caller walks a project by
 * asking GetLayoutCount, then handing an ILayout to GetLayoutByIndex for each index below that
 * count and reading GetLayoutMediaType from it.
 */
namespace ALRARIX.MANAGED.LAYOUTENGINE.PROJECT
{
    public partial class ILayoutView
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.ILayoutView*)baseP;
        }
    };

    public partial class IPrintLayout
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.IPrintLayout*)baseP;
        }
    };

    public partial class IPrintPage
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.IPrintPage*)baseP;
        }
    };

    public partial class IPrintSpread
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.IPrintSpread*)baseP;
        }
    };

    public partial class IProject
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.IProject*)baseP;
        }

        public unsafe uint GetLayoutCount()
        {
            return NativeMethods.ProjectGetLayoutCount(mWrappedObject);
        }

        /// <summary>
        /// Points layout at the project's layout at index; false past the last layout.
        /// </summary>
        public unsafe bool GetLayoutByIndex(uint index, ILayout layout)
        {
            ALRARIX.LAYOUTENGINE.PROJECT.ILayout* found = NativeMethods.ProjectGetLayoutByIndex(mWrappedObject, index);
            // On a miss the wrapper is left untouched, so an ILayout reused from an earlier call
            // still holds the layout it had.
            if (found == null)
                return false;
            // The pointer held until now is passed to Release before being replaced, so a wrapper
            // reused across indexes gives up each earlier layout and keeps only the one found.
            NativeMethods.Release(layout.GetBase());
            layout.SetBase(found);
            return true;
        }
    };

    public partial class ILayout
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.PROJECT.ILayout*)baseP;
        }

        /// <summary>
        /// The layout's four-character media type, 'XDOC' for print and 'XAPS' for AppStudio.
        /// </summary>
        public unsafe uint GetLayoutMediaType()
        {
            return NativeMethods.LayoutGetMediaType(mWrappedObject);
        }
    };
}

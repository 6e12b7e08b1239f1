/*
 * Binds IStoryRun to its native object by casting the pointer SetBase receives.
 */
namespace ALRARIX.MANAGED.LAYOUTENGINE.STORY
{
    public partial class IStoryRun
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.STORY.IStoryRun*)baseP;
        }
    };
}

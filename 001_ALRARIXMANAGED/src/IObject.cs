namespace ALRARIX.MANAGED
{
    /// <summary>
    /// Base for managed wrappers that hand out their native counterpart as an untyped pointer.
    /// </summary>
    public abstract class IObject
    {
        public unsafe abstract void* GetBase();
        public unsafe abstract void SetBase(void* baseP);
    }
}

namespace ALRARIX.MANAGED
{
    /// <summary>
    /// Base for managed wrappers that hand out their native counterpart as an untyped pointer.
    /// </summary>
    public abstract class IObject
    {
        public unsafe abstract void* GetBase();
        public unsafe abstract void SetBase(void* baseP);

        /// <summary>
        /// Wrappers that own a native object release it here.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Gives the native object back to the engine; the wrapper then holds nothing.
        /// </summary>
        protected unsafe void DeleteWrappedObject()
        {
            NativeMethods.Release(GetBase());
            SetBase(null);
        }
    }
}

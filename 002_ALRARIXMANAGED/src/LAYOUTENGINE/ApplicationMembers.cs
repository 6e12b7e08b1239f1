using ALRARIX.MANAGED.IO;

namespace ALRARIX.MANAGED.LAYOUTENGINE
{
    public partial class IApplication
    {
        public override unsafe void SetBase(void* baseP)
        {
            mWrappedObject = (ALRARIX.LAYOUTENGINE.IApplication*)baseP;
        }

        /// <summary>
        /// Starts the engine with the configuration's folders; a null working folder leaves the
        /// choice to the engine. Projects open only after this.
        /// </summary>
        public unsafe bool Initialize(IApplicationConfiguration configuration)
        {
            IURI workingDirectory = configuration.GetWorkingDirectory();
            IURI preferencesDirectory = configuration.GetPreferencesDirectory();
            ALRARIX.STRING.CoreString* working = workingDirectory == null ? null : workingDirectory.CreatePathString();
            ALRARIX.STRING.CoreString* preferences = preferencesDirectory == null ? null : preferencesDirectory.CreatePathString();
            try
            {
                return NativeMethods.ApplicationInitialize(mWrappedObject, working, preferences);
            }
            finally
            {
                NativeMethods.Release(working);
                NativeMethods.Release(preferences);
            }
        }

        /// <summary>
        /// Stops the engine; the projects still open are closed.
        /// </summary>
        public unsafe bool Deinitialize()
        {
            return NativeMethods.ApplicationDeinitialize(mWrappedObject);
        }
    };
}

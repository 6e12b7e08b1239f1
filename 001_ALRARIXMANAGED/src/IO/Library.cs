using System.Collections.Generic;
using ALRARIX.MANAGED.COREREGISTRY;

namespace ALRARIX.MANAGED.IO
{
    public class Library
    {
        /// <summary>
        /// The registries the IO library was initialised against, kept so that they outlive their
        /// callers.
        /// </summary>
        private static List<ICoreRegistry> mRegistries = new List<ICoreRegistry>();

        static public void Init(ICoreRegistry registry)
        {
            lock (mRegistries)
            {
                mRegistries.Add(registry);
            }
        }
    }
}

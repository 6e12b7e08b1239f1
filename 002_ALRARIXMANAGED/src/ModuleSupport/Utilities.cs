/*
 * Keeps a single process-wide stack of cleanup handlers and runs them when the application domain
 * unloads or the process exits. AddHandler and the unload callback take the same static lock, and
 * handlers run newest first because a Stack enumerates from the top. Also declares a serializable
 * exception type with a default and a serialization constructor.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace ModuleSupport
{
    class ModuleUninitializer : Stack 
    {
        private static Object _lock = new Object();
        /// <summary>
        /// Building this static instance is what subscribes the unload callback.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // lockTaken records whether Monitor.Enter acquired the lock, so finally releases only
            // a lock that is held.
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            { 
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                // Prepares the delegate in advance so that invoking it later inside the
                // constrained region does not need fresh compilation.
                RuntimeHelpers.PrepareDelegate(handler);
                // Later pushes run first: if A and then B are added, unload calls B and then A.
                Push(handler);
            }
            finally
            {
                if  (lockTaken)
                    Monitor.Exit(_lock);
            }
        }

        [SecuritySafeCritical]
        private ModuleUninitializer() 
        {
            // One delegate serves both events; the foreach does not pop entries, so each time
            // either event fires every registered handler runs again.
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        // We have to allow this method to run no matter what, as it cleans up
        // unmanaged resources that need to be cleaned up for the appdomain to
        // unload correctly.  Use a constrained execution region.
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload (Object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try 
            { 
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                // Handlers run while the lock is held; one that calls AddHandler on the same
                // thread re-enters the lock and pushes during the foreach, which makes the Stack
                // enumerator throw.
                foreach (EventHandler handler in this)
                    handler(source, arguments);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_lock);
            }
        }
    }

    [Serializable]
    class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// Rebuilds the exception from SerializationInfo during deserialization.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}

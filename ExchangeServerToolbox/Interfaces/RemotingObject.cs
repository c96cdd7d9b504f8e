/*
 * Base class for objects exposed over .NET Remoting that unregisters them on Dispose.
 * Dispose(true) disconnects this object first and then each object a subclass yields from
 * NestedMarshalByRefObjects, so remote clients can no longer reach them, while finalization skips
 * this step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.CompilerServices;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
    public abstract class RemotingObject :
        MarshalByRefObject,
        IDisposable
    {
        /// <summary>
        /// Yields nothing by default, and subclasses override it to add objects that should be
        /// disconnected together with this one.
        /// </summary>
        protected virtual IEnumerable<MarshalByRefObject> NestedMarshalByRefObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                yield break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisconnectNestedObjects()
        {
            RemotingServices.Disconnect(this);

            foreach (var nestedObject in this.NestedMarshalByRefObjects)
            {
                RemotingServices.Disconnect(nestedObject);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~RemotingObject()
        {
            // Passes false, so no remoting calls run on the finalizer thread, where other managed
            // objects may already be collected.
            this.Dispose(false);
        }

        private bool disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls disconnect only once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.DisconnectNestedObjects();
                }
            }

            this.disposed = true;
        }
    }
}

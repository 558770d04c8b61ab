/*
 * Implements the dispose pattern. Dispose and the finalizer both route to DisposeCore, which calls
 * ReleaseResources once, with disposing true from Dispose and false from the finalizer.
 */
using System;

namespace Utilities
{
    public abstract class DisposableBase : IDisposable
    {
        private bool disposed;

        public bool IsDisposed() => disposed;

        private void SetDisposed(bool value) => disposed = value;

        ~DisposableBase()
            => DisposeCore(false);

        public void Dispose()
        {
            DisposeCore(true);
            // The resources are already released, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected void DisposeCore(bool disposing)
        {
            if (IsDisposed())
            {
                return;
            }

            ReleaseResources(disposing);

            // The flag is set only after ReleaseResources returns, so if it throws, a later
            // Dispose tries again.
            SetDisposed(true);
        }

        /// <summary>派生先で Dispose 処理を記入してもらうメインの処理</summary>
        protected abstract void ReleaseResources(bool disposing);
    }
}

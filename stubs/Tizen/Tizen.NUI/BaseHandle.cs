// Stand-in for NUI's BaseHandle: the disposable base of every view.
using System;

namespace Tizen.NUI
{
    public enum DisposeTypes
    {
        Explicit = 1,
        Implicit = 2,
    }

    public class BaseHandle : IDisposable
    {
        /// <summary>A handle is true while it exists and is not disposed.</summary>
        public static bool operator true(BaseHandle handle) => handle != null && !handle.disposed;

        public static bool operator false(BaseHandle handle) => handle == null || handle.disposed;

        protected bool disposed;

        public bool Disposed => disposed;

        public static bool operator !(BaseHandle handle) => handle is null || handle.disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Dispose(disposing ? DisposeTypes.Explicit : DisposeTypes.Implicit);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            disposed = true;
        }
    }
}

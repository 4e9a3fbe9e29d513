using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Releases what a field holds and clears the field, so a later release of the same field does nothing.
    /// </summary>
    public static class EraseUtil
    {
        /// <summary>
        /// Disposes the object the reference holds, if it is disposable, and sets the reference to null.
        /// </summary>
        public static void DisposeAndErase<T>(ref T target) where T : class
        {
            (target as global::System.IDisposable)?.Dispose();
            target = null;
        }

        /// <summary>
        /// Takes the component out of its parent, disposes it and sets the reference to null.
        /// </summary>
        public static void DisposeAndEraseComponent<T>(ref T target) where T : class
        {
            (target as Tizen.NUI.BaseComponents.View)?.Unparent();
            (target as global::System.IDisposable)?.Dispose();
            target = null;
        }

        /// <summary>
        /// Takes the layout out of its parent, disposes it and sets the reference to null.
        /// </summary>
        public static void DisposeAndEraseLayout<T>(ref T target) where T : Layout
        {
            target?.Unparent();
            target?.Dispose();
            target = null;
        }

        /// <summary>
        /// Stops the timer, disposes it and sets the reference to null.
        /// </summary>
        public static void DisposeAndEraseTimer(ref Tizen.NUI.Timer target)
        {
            target?.Stop();
            target?.Dispose();
            target = null;
        }

        /// <summary>
        /// Stops the animation, clears its animated properties, disposes it and sets the reference to null.
        /// </summary>
        public static void DisposeAndEraseAni(ref FluxAnimation target)
        {
            target?.Stop();
            target?.Clear();
            target?.Dispose();
            target = null;
        }
    }
}

using System;
using System.IO;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Release helpers for views, timers and streams, and small JSON and file helpers.
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// Easing shared by the panel animations.
        /// </summary>
        public static readonly AlphaFunction animationFunction = new AlphaFunction(new Vector2(0.42f, 0f), new Vector2(0.58f, 1f));

        public static void Dispose(IDisposable target)
        {
            try
            {
                target?.Dispose();
            }
            catch (Exception e)
            {
                Logger.Log(e.Message);
            }
        }

        /// <summary>
        /// Takes the view off its parent before disposing it. A null view is ignored.
        /// </summary>
        public static void DisposeView(View view)
        {
            if (view == null || view.Disposed)
            {
                return;
            }
            view.GetParent()?.Remove(view);
            view.Dispose();
        }

        public static void DisposeTimer(Timer timer, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> tick)
        {
            if (timer == null)
            {
                return;
            }
            timer.Stop();
            timer.Tick -= tick;
            timer.Dispose();
        }

        public static bool IsContainKey(JsonNode node, string key)
        {
            return node is JsonObject obj && obj.ContainsKey(key);
        }

        public static string GetDataforfile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}

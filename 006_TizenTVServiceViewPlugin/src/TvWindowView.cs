/*
 * Keeps one shared TvWindowView that builds a single video canvas on first use and returns it to
 * callers. VideoView() creates the canvas, attaches a window-control object as its player and
 * publishes it to the service controller. The two setters both go through VideoView(), so calling
 * either one can trigger that creation.
 */
using System;
using Tizen.TV.Broadcast.TVWindowControl;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    ///<since_tizen> 4 until 6 </since_tizen>
    internal class TvWindowView
    {
        private VideoCanvasView videoView = null;
        private TVWindowControlAPI tvWindowControl = null;
        private static TvWindowView instance;
        /// <summary>
        /// Creates the shared instance on the first call, and later calls return that same object.
        /// </summary>
        internal static TvWindowView GetInstance()
        {
            {
                if (instance == null)
                {
                    instance = new TvWindowView();
                }
                return instance;
            }
        }

        internal VideoCanvasView VideoView()
        {
            // Any exception during construction is logged and swallowed, so the caller gets
            // whatever videoView holds at that moment, which is null if the canvas constructor
            // threw.
            try
            {
                if (videoView == null)
                {
                    using (var checkTime = new CheckTime("CreateVideoView"))
                    {
                        videoView = new VideoCanvasView();
                        checkTime.Check();
                        tvWindowControl = new TVWindowControlAPI();
                        checkTime.Check();
                        // The player wiring and the publishing to the controller run once per
                        // canvas, because later calls skip this block while videoView is non-null.
                        videoView.SetPlayer(tvWindowControl);
                        Singleton<TVServiceController>.GetInstance().CurrentVideoCanvasView = videoView;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return videoView;
        }

        internal void DisableAutoUpdateVideoGeometry(bool disable)
        {
            FSLogger.Info("DisableAutoUpdateVideoGeometry " + (disable ? "true" : "false"));
            VideoView().DisableAutoUpdateVideoGeometry = disable;
        }

        internal void AsynchronousPlayerUpdate(bool async)
        {
            // On the SDK emulator the method returns before calling VideoView(), so no canvas is
            // created or changed.
            if (FSSystemProperty.IsSdkEmulator)
            {
                FSLogger.Error("[Emulator] skip.");
                return;
            }
            async = true;
            FSLogger.Info("" + (async ? "async" : "sync"));
            VideoView().AsynchronousPlayerUpdate = async;
        }
    }
}

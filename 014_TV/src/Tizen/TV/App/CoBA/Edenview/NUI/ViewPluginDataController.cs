/*
 * Loads view plugins in the background and relays data events to the view layer. LoadViewPlugin
 * queues a task that builds the shared block list and then starts one thread for tile plugins and
 * one for page plugins. WaitLoadViewPlugin joins whichever of those threads exist and clears them,
 * so it belongs after LoadViewPlugin wherever plugins must be ready. Start registers the instance
 * as a data listener, and OnDataEvent routes requests to ViewController or FullViewModel. Most
 * other methods delegate to the PresentationData singleton, while GetRootID derives a root id from
 * a tile.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Data;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin;
using System.Linq;
using System.Threading;
using System;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class ViewPluginDataController : Singleton<ViewPluginDataController> , IDataListener
    {
        /// <summary>
        /// Both thread fields are assigned inside the queued task and reset to null by
        /// WaitLoadViewPlugin after joining.
        /// </summary>
        Thread viewpluginLoadThread = null;
        Thread viewpluginPageLoadThread = null;
        /// <summary>
        /// Built once and then handed to both plugin initializers.
        /// </summary>
        List<string> blocklist = null;
        public void Start()
        {
            DataEventHandler.GetInstance().RegisterEvent(this);
        }

        internal void LoadViewPlugin()
        {
            FSLogger.ErrorC("LoadViewPlugin");
            FSParallelThread.Task(o =>
            {
                // The block list is completed before either thread starts, so both initializers
                // see the same full list.
                CreateBlockList();

                viewpluginLoadThread = new Thread(LoadViewPluginTile);
                viewpluginLoadThread.Start();

                viewpluginPageLoadThread = new Thread(LoadViewPluginPage);
                viewpluginPageLoadThread.Start();
                return null;
            }, null, false, 5000);
        }

        void CreateBlockList()
        {
            if (blocklist == null)
            {
                blocklist = new List<string>();

                // The hotel entry is blocked only when HOTEL_TV_FLAG is false; the ambient app
                // entry is always added.
                if (!DataDef.HOTEL_TV_FLAG)
                    blocklist.Add("com.quavilor.ep.hotelfs");

                blocklist.Add("org.tizen.ambientapp");
            }
        }

        void LoadViewPluginTile()
        {
            using (new CheckTime("LoadViewPluginTile", "LoadViewPluginTile"))
            {
                ViewPlugin.Initialize("com.quavilor.tv.csfs", blocklist, true);
            }
        }

        void LoadViewPluginPage()
        {
            using (new CheckTime("LoadViewPluginPage", "LoadViewPluginPage"))
            {
                ViewPluginPage.Initialize("com.quavilor.tv.csfs", blocklist, true);
            }
        }

        public void WaitLoadViewPlugin()
        {
            FSLogger.ErrorC("Start");
            // Join blocks the caller until tile loading finishes; a null field is skipped, and
            // clearing it makes a repeated call return without waiting.
            if (viewpluginLoadThread != null)
            {
                viewpluginLoadThread.Join();
                viewpluginLoadThread = null;
                FSLogger.InfoC("Load Completed - viewplugin");
            }

            if (viewpluginPageLoadThread != null)
            {
                viewpluginPageLoadThread.Join();
                viewpluginPageLoadThread = null;
                FSLogger.InfoC("Load Completed - viewpluginPage");
            }

            FSLogger.ErrorC("End");
        }

        internal bool PreInitialize()
        {
            return Singleton<PresentationData>.GetInstance().PreInitialize();
        }

        internal void Initialize()
        {
            Singleton<PresentationData>.GetInstance().Initialize();
        }

        public void SyncSystemViewModel()
        {
            Singleton<PresentationData>.GetInstance().SyncSystemViewModel();
        }

        public void UpdateRoot()
        {
            Singleton<PresentationData>.GetInstance().UpdateRoot();
        }

        public void DBChanged(string appID, string componentID, int retryCount = 0)
        {
            // The trailing argument is always false here, and retryCount defaults to 0.
            Singleton<PresentationData>.GetInstance().DBChanged(appID, componentID, retryCount, false);
        }

        public string GetSidebarDefaultFocus()
        {
            return Singleton<PresentationData>.GetInstance().GetSidebarDefaultFocus();
        }

        public string CheckDBPath(string appId)
        {
            return Singleton<PresentationData>.GetInstance().CheckDBPath(appId);
        }

        public void DestroyPreCateogryItems(Tile preCategoryParent)
        {
            Singleton<PresentationData>.GetInstance().DestroyPreCateogryItems(preCategoryParent);
        }

        public string GetAppID(Tile tile)
        {
            return Singleton<PresentationData>.GetInstance().GetAppID(tile);
        }

        /// <summary>
        /// Takes root_id from the tile's UI extension JSON and falls back on substrings of the tile
        /// ID, checked in order: an ID containing both "media" and "game" gives "d/media.category".
        /// With no root_id, an ID of "x.art" gives "d/art.category", and an ID matching none
        /// returns the ID itself. A null tile returns null.
        /// </summary>
        public string GetRootID(Tile tile)
        {
            string ret = "";
            // The null-conditional chain guards the tile, its current element and the extension
            // object, leaving ret empty when any is missing.
            if (tile?.CurrentElement?.UiExtensionObject!=null)
            {
                ret = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "root_id" );
            }
            
            if (String.IsNullOrWhiteSpace(ret))
            {
                FSLogger.ErrorC("root_id is null");
                if (tile?.ID?.Contains("media") == true)
                {
                    return "d/media.category";
                }
                else if (tile?.ID?.Contains("game") == true)
                {
                    return "d/game.category";
                }
                else if (tile?.ID?.Contains("art") == true)
                {
                    return "d/art.category";
                }
                else
                {
                    return tile?.ID;
                }
            }
            else
                return ret;
        }

        public bool CheckDBValidity(string appID)
        {
            return Singleton<PresentationData>.GetInstance().CheckDBValidity(appID);
        }

        /// <summary>
        /// Each case checks parameter types before casting, so missing or mismatched parameters are
        /// ignored. The method returns true for every event, including those with no case.
        /// </summary>
        public bool OnDataEvent(DataEvent e, DataEventArgs param)
        {
            FSLogger.InfoC("%s1", FSLogger.GetEnumName(e));
            switch (e)
            {
                case DataEvent.RequestMenu:
                    if (param?.param1 is Entity)
                    {
                        Singleton.Resolve<ViewController>()?.RequestMenu(param.param1 as Entity);
                    }
                    break;
                case DataEvent.RequestMove:
                    // RequestMove also needs param2 to be a bool, which becomes the second
                    // argument of the move request.
                    if (param?.param1 is Entity && param.param2 is bool)
                    {
                        Singleton.Resolve<ViewController>()?.RequestMove(param.param1 as Entity, (bool)param.param2);
                    }
                    break;
                case DataEvent.SetFocus:
                    if (param?.param1 is Tile)
                    {
                        Singleton.Resolve<ViewController>()?.SetFocus(param.param1 as Tile);
                    }
                    break;
                case DataEvent.SetRoot:
                    if (param?.param1 is Tile)
                    {
                        // SetRoot goes to FullViewModel, unlike the other events, which go to
                        // ViewController.
                        Singleton.Resolve<FullViewModel>()?.SetRoot(param.param1 as Tile);
                    }
                    break;
            }
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
//> Stand-in for the SAF event handler of the event mediator.
    public delegate void _EventHandler(object data = null);

//> Stand-in for the SAF event mediator: named events with handlers; Trigger calls them in the order they were added.
    public static class EventMediator
    {
        private static readonly Dictionary<string, List<_EventHandler>> handlers = new Dictionary<string, List<_EventHandler>>();

        public static void On(string eventName, _EventHandler handler)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<_EventHandler>();
                list.Add(handler);
            }
        }

        public static void Remove(string eventName, _EventHandler handler)
        {
            lock (handlers)
            {
                if (handlers.TryGetValue(eventName, out var list)) list.Remove(handler);
            }
        }

        public static void Trigger(string eventName, object data = null)
        {
            List<_EventHandler> current;
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list)) return;
                current = new List<_EventHandler>(list);
            }
            foreach (var handler in current)
            {
                handler(data);
            }
        }
    }

//> Stand-in for the SAF parse results of a data collection.
    public enum eParseResultType
    {
        TYPE_SUCCESS,
        TYPE_PART_SUCCESS,
        TYPE_FAIL_NO_RESULTS,
        TYPE_FAIL_SERVER_ERROR,
        TYPE_FAIL_VDCURL_ERROR,
        TYPE_RECOVERABLE_SERVER_ERROR,
    }

//> Stand-in for the SAF data collection base.
    public class DataCollectionBase
    {
    }

//> Stand-in for the SAF collection base: items and the action told when a parse finishes.
    public class BaseCollection
    {
        protected Action<eParseResultType, object> parseFinishAction;

        public void BindParseFinishAction(Action<eParseResultType, object> action)
        {
            parseFinishAction += action;
        }

        public void UnBindParseFinishAction(Action<eParseResultType, object> action)
        {
            parseFinishAction -= action;
        }

        public virtual void ClearAll()
        {
        }

        public virtual void Dispose()
        {
        }
    }

//> Stand-in for the SAF view model base.
    public class ViewModelBase
    {
        public ViewModelBase(object collection)
        {
        }
    }

//> Stand-in for the SAF base view of a detail page that a plug-in DLL provides.
    public class SAFBaseView
    {
        public virtual void RenderView(object viewInfo = null)
        {
        }

        public virtual void ShowView(object viewInfo = null)
        {
        }

        public virtual void HideView(object viewInfo = null)
        {
        }

        public virtual void PauseView(object viewInfo = null)
        {
        }

        public virtual void DestroyView(object viewInfo = null)
        {
        }
    }

//> Stand-in for the SAF web-app database sync states.
    public enum WASDBSyncState
    {
        DB_SYNC_NONE,
        DB_SYNC_ONGOING,
        DB_SYNC_COMPLETE,
    }

//> Stand-in for the SAF names of app launch arguments.
    public static class AUL_K_ARGUMENT
    {
        public const string K_RELOCATE_BELOW = "__K_RELOCATE_BELOW__";
        public const string K_SPLASH_SCREEN = "__K_SPLASH_SCREEN__";
    }
}

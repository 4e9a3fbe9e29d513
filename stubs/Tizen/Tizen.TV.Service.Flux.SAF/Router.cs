// Stand-in for the SAF router: a stack of views. Navigate creates the view class of that name from the
// program's loaded assemblies (a name with no class is written to standard error and nothing changes),
// renders and shows it, and hides the view under it unless the new one is a popup; Back hides and
// destroys the top view and shows the one under it again.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    public class Router
    {
        private static readonly Router instance = new Router();
        private readonly List<KeyValuePair<string, IView>> stack = new List<KeyValuePair<string, IView>>();

        public static Router GetInstance() => instance;

        public string ID { get; } = "MainRouter";

        public void Navigate(string viewName, ViewInfo viewInfo = null, object animation = null, object callback = null)
        {
            IView view = Create(viewName);
            if (view == null)
            {
                global::System.Console.Error.WriteLine("ROUTER: no view " + viewName);
                return;
            }
            viewInfo = viewInfo ?? new ViewInfo();
            if (stack.Count > 0 && viewInfo.navigateViewInfo.ViewType != ViewType.POPUP)
            {
                stack[stack.Count - 1].Value.HideView(viewInfo);
            }
            stack.Add(new KeyValuePair<string, IView>(viewName, view));
            view.RenderView(viewInfo);
            view.ShowView(viewInfo);
        }

        public void Back()
        {
            if (stack.Count == 0)
            {
                return;
            }
            var top = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            top.Value.HideView();
            top.Value.DestroyView();
            if (stack.Count > 0)
            {
                stack[stack.Count - 1].Value.ShowView();
            }
        }

        /// <summary>Forgets every view of the history; destroys them too when destroy is true (a view left is
        /// only hidden by its program: the store's main page holds the window's root layout).</summary>
        public void ClearHistory(bool destroy)
        {
            while (stack.Count > 0)
            {
                var view = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                if (destroy) view.Value.DestroyView();
            }
        }

        public IView GetCurrentView() => stack.Count > 0 ? stack[stack.Count - 1].Value : null;

        public string GetCurViewName() => stack.Count > 0 ? stack[stack.Count - 1].Key : "";

        public int GetListCount() => stack.Count;

        private static IView Create(string viewName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (global::System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var type in types)
                {
                    if (type != null && type.Name == viewName && typeof(IView).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        return (IView)Activator.CreateInstance(type);
                    }
                }
            }
            return null;
        }
    }

    public class RouterController
    {
        private static readonly RouterController instance = new RouterController();

        public static RouterController GetInstance() => instance;

        public IView GetCurrentView() => Router.GetInstance().GetCurrentView();

        public void Back(string routerId)
        {
            Router.GetInstance().Back();
        }
    }
}

// Stand-in for the CoBA component host's business-plug-in factory: loads the view database implementation
// (ImplViewDB.dll) from the program's own folder and creates its ImplDB (by its Alloc) and its BPIBaseExt by
// full name, once each.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace Tizen.TV.Service.CoBA.BPI
{
    public static class BPIFactory
    {
        private const string DLL = "ImplViewDB.dll";
        private const string IMPL = "Tizen.Tv.App.CoBA.ViewDB.ImplDB";
        private const string EXT = "Tizen.Tv.App.CoBA.ViewDB.BPIBaseExt";
        private static readonly object sync = new object();
        private static BPIBase instance;
        private static BPIBaseExtension extInstance;

        private static Type Load(string typeName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, DLL);
            if (!File.Exists(path))
            {
                Log.Write("E", "BPIFACTORY", DLL + " is not in " + AppContext.BaseDirectory);
                return null;
            }
            Assembly assembly = null;
            foreach (Assembly loaded in AssemblyLoadContext.Default.Assemblies)
            {
                if (loaded.GetName().Name == Path.GetFileNameWithoutExtension(DLL)) assembly = loaded;
            }
            return (assembly ?? AssemblyLoadContext.Default.LoadFromAssemblyPath(path)).GetType(typeName);
        }

        public static BPIBase GetInstance()
        {
            lock (sync)
            {
                if (instance == null)
                {
                    MethodInfo alloc = Load(IMPL)?.GetMethod("Alloc", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
                    instance = alloc?.Invoke(null, null) as BPIBase;
                }
                return instance;
            }
        }

        public static BPIBaseExtension GetExtInstance()
        {
            lock (sync)
            {
                if (extInstance == null)
                {
                    Type type = Load(EXT);
                    extInstance = type != null ? Activator.CreateInstance(type) as BPIBaseExtension : null;
                }
                return extInstance;
            }
        }
    }
// Stand-in for the CoBA platform interface: the event listeners (told of each event raised), the
// library (timers), pausing the program, and the database extension (its calls are logged).
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class BPIFactory
    {
        private static readonly BPIFactory instance = new BPIFactory();
        private static readonly BPIExtension ext = new BPIExtension();
        private readonly List<OnBPIListener> listeners = new List<OnBPIListener>();
        private readonly BPILibrary library = new BPILibrary();

        public static BPIFactory GetInstance() => instance;

        public static BPIExtension GetExtInstance() => ext;

        public BPILibrary GetLibrary() => library;

        public void RegisterEvent(OnBPIListener listener)
        {
            lock (listeners) { if (!listeners.Contains(listener)) listeners.Add(listener); }
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            lock (listeners) { listeners.Remove(listener); }
        }

        /// <summary>Tells each listener of the event.</summary>
        public void RaiseEvent(BPIEvent e)
        {
            OnBPIListener[] all;
            lock (listeners) { all = listeners.ToArray(); }
            foreach (OnBPIListener listener in all) listener.OnBPIEvent(e);
        }

        /// <summary>Hides the program's window: the program is paused.</summary>
        public void Pause()
        {
            Log.Write("I", "BPI", "Pause");
            CoBA2.Core.CoBA.Pause();
        }
    }

    public class BPIExtension
    {
        public void DBReset() => Log.Write("I", "BPI", "DBReset");

        /// <summary>Loads the page of the component's node; when it is loaded the listeners are told READY.</summary>
        public void RequestLoadPage(object node)
        {
            Log.Write("I", "BPI", "RequestLoadPage " + (node as Core.Component)?.ID);
            Tizen.Applications.MainLoop.Post(() => BPIFactory.GetInstance().RaiseEvent(BPIEvent.READY));
        }
        public void TransactionBegin() => Log.Write("D", "BPI", "TransactionBegin");
        public void TransactionEnd() => Log.Write("D", "BPI", "TransactionEnd");
    }
}

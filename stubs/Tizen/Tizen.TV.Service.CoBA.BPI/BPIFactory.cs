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
}

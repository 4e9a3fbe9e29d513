// Stand-in host for the SAF plug-in factories: loads a plug-in DLL from the program's own folder
// (whatever device path is given), creates its type by full name, and calls plug-in methods by name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace Tizen.TV.Service.SAFSdk
{
    internal static class PlugInLoader
    {
        static PlugInLoader()
        {
            // A plug-in's own references (its text resources, for example) come from the program's folder too.
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(file) ? context.LoadFromAssemblyPath(file) : null;
            };
        }

        /// <summary>
        /// The named DLL from the program's folder, its type created by full name; with no type name,
        /// the one class in it that derives from the given plug-in base.
        /// </summary>
        public static object Create(string dllName, string typeName, Type baseType)
        {
            string name = Path.GetFileName(dllName ?? "");
            if (!name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)) name += ".dll";
            string file = Path.Combine(AppContext.BaseDirectory, name);
            if (!File.Exists(file))
            {
                Log.Write("E", "SAF", "plug-in not found: " + dllName);
                return null;
            }
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(new AssemblyName(Path.GetFileNameWithoutExtension(file)));
            }
            catch (IOException)
            {
                assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(file);
            }
            Type type = string.IsNullOrEmpty(typeName)
                ? assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && baseType.IsAssignableFrom(t))
                : assembly.GetType(typeName);
            if (type == null || !baseType.IsAssignableFrom(type))
            {
                Log.Write("E", "SAF", "plug-in type not found: " + (typeName ?? name));
                return null;
            }
            return Activator.CreateInstance(type, true);
        }

        /// <summary>Calls the public method of that name whose parameter count fits; missing trailing arguments take their defaults.</summary>
        public static object Call(object target, string name, object[] args)
        {
            args = args ?? new object[0];
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name != name) continue;
                ParameterInfo[] ps = method.GetParameters();
                if (args.Length > ps.Length) continue;
                if (ps.Skip(args.Length).Any(p => !p.HasDefaultValue)) continue;
                object[] full = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) full[i] = i < args.Length ? args[i] : ps[i].DefaultValue;
                try
                {
                    return method.Invoke(target, full);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
            throw new MissingMethodException(target.GetType().FullName, name);
        }
    }
}

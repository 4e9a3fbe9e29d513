using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
//> Stand-in for the SAF UI plug-in callback: what a plug-in calls to tell its host about itself (hide, result).
    public delegate void UIPlugInEventHandler(object sender = null, object data = null);

//> Stand-in for the SAF UI plug-in base: the calls a host makes on a plug-in that shows views.
    public abstract class UIPlugIn
    {
        public virtual void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
        }

        public virtual void Show(object viewinfo = null)
        {
        }

        public virtual void Hide(object viewinfo = null)
        {
        }

        public virtual void Render(object viewinfo = null)
        {
        }

        public virtual void Pause(object viewinfo = null)
        {
        }

        public virtual void Resume(object viewinfo = null)
        {
        }

        public virtual void Destroy(object viewinfo = null)
        {
        }

        public virtual void Active(object viewinfo = null)
        {
        }

        public virtual void Deactive(object viewinfo = null)
        {
        }

        public virtual void SetData(object data)
        {
        }

        public virtual object GetData() => null;

        public virtual void SetFocus(object viewinfo = null)
        {
        }
    }

//> Stand-in for the SAF utility plug-in interface: a plug-in called by method name.
    public interface IUtilityPlugInBase
    {
        object CallAPI(string apiName, object[] args);
    }

//> Stand-in for the SAF utility plug-in base: CallAPI calls the plug-in's public method of that name.
    public class UtilityPlugIn : IUtilityPlugInBase
    {
        public virtual object CallAPI(string apiName, object[] args)
        {
            return PlugInLoader.Call(this, apiName, args);
        }
    }

//> Stand-in host: loads a plug-in DLL from the program's own folder and calls plug-in methods by name.
    internal static class PlugInLoader
    {
        /// <summary>The named DLL from the program's folder (whatever device path is given), its type created by full name.</summary>
        public static object Create(string dllName, string typeName)
        {
            string file = Path.Combine(AppContext.BaseDirectory, Path.GetFileName(dllName));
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
            Type type = assembly.GetType(typeName);
            if (type == null)
            {
                Log.Write("E", "SAF", "plug-in type not found: " + typeName);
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

//> Stand-in for the SAF UI plug-in factory: creates a plug-in by DLL name and full type name.
    public class UIPlugInFactory
    {
        public static UIPlugInFactory Instance { get; } = new UIPlugInFactory();

        public UIPlugIn CreateUIPlugIn(string pluginName, string appID, string path, string dllName, string typeName)
        {
            Log.Write("I", "SAF", "CreateUIPlugIn " + pluginName + " " + dllName + " " + typeName);
            return PlugInLoader.Create(dllName, typeName) as UIPlugIn;
        }
    }

//> Stand-in for the SAF utility plug-in factory: creates a plug-in by DLL name and full type name.
    public class UtilityPlugInFactory
    {
        public static UtilityPlugInFactory Instance { get; } = new UtilityPlugInFactory();

        public IUtilityPlugInBase CreateUtilityPlugIn(string pluginName, string appID, string path, string dllName, string typeName)
        {
            Log.Write("I", "SAF", "CreateUtilityPlugIn " + pluginName + " " + dllName + " " + typeName);
            return PlugInLoader.Create(dllName, typeName) as IUtilityPlugInBase;
        }
    }
}

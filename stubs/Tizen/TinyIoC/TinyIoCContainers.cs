// Stand-in for the SAF IoC container: Resolve creates a type once (its constructor's parameters
// resolved the same way) and gives the same instance after; Dispose forgets them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// Resolve builds a type with its public or non-public instance constructor that has the most
    /// parameters, and keeps the result under the type asked for.
    /// </summary>
    public class TinyIoCContainers : IDisposable
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static TinyIoCContainers Instance { get; } = new TinyIoCContainers();

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            lock (instances)
            {
                if (instances.TryGetValue(type, out object found)) return found;
            }
            ConstructorInfo ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null) throw new InvalidOperationException("cannot resolve " + type.FullName);
            object[] args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            object made = ctor.Invoke(args);
            lock (instances)
            {
                instances[type] = made;
            }
            return made;
        }

        public void Dispose()
        {
            lock (instances)
            {
                instances.Clear();
            }
        }
    }
}

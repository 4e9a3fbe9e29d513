/*
 * Adds a Get extension that returns a weak reference's target, or null once the object has been
 * collected.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out T target))
            {
                return target;
            }
            else
            {
                return default;
            }
        }
    }
}

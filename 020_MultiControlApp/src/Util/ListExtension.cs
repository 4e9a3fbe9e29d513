/*
 * Overwrites a list's first four items in place; a list with fewer than four items throws
 * ArgumentOutOfRangeException.
 */
using System.Collections.Generic;

namespace MultiControlApp.Util
{
    internal static class ListExtension
    {
        public static void Set<T>(this List<T> list, T a, T b, T c, T d)
        {
            list[0] = a;
            list[1] = b;
            list[2] = c;
            list[3] = d;
        }
    }
}

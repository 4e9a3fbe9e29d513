/*
 * Extension helpers that swap, reverse and slice arrays.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using static com.quavilor.tv.CSBilling.Core.Utils;
using System;

namespace com.quavilor.tv.CSBilling.Core
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Swaps in place; out-of-range indices throw IndexOutOfRangeException, and i == j leaves
        /// the array unchanged.
        /// </summary>
        public static void SwapBytes(this byte[] buf, int i, int j)
        {
            byte t = buf[i];
            buf[i] = buf[j];
            buf[j] = t;
        }

        /// <summary>
        /// Reverses in place by swapping from both ends toward the middle. For length 5, positions
        /// (0,4) and (1,3) swap and the middle element stays. Length 0 or 1 logs an error and
        /// returns unchanged.
        /// </summary>
        public static void ReverseEndian(this byte[] buf)
        {
            if (buf.Length <= 1)
            {
                BillingLogger.Err("Len is too small, return!");
                return;
            }

            int length = buf.Length;
            byte tmp;
            int i = 0, j = length - 1;

            for (i = 0; i < (length / 2); ++i)
            {
                tmp = buf[j];
                buf[j] = buf[i];
                buf[i] = tmp;
                j--;
            }
        }
        /// <summary>
        /// Returns a new array holding a copy of length elements starting at index; a range past
        /// the end makes Array.Copy throw.
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }
    }
}

/*
 * Thin static wrappers over the Vconf key-value store that log every read and write, with key and
 * value, at error level.
 */
using System;

using Tizen.TV.System;
using static Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.ViewPlugin
{
	public class VconfWrapper
	{
		public static bool GetBool(string key)
		{
			bool value = false;
			Vconf.GetBool(key, out value);
			VPATLogger.Error("key = " + key + " value = " + value);
			return value;
		}
		public static double GetDouble(string key)
		{
			double value = 0;
			Vconf.GetDouble(key, out value);
			VPATLogger.Error("key = " + key + " value = " + value);
			return value;
		}
		public static int GetInt(string key)
		{
			int value = 0;
			Vconf.GetInt(key, out value);
			VPATLogger.Error("key = " + key + " value = " + value);
			return value;
		}
		/// <summary>
		/// String reads are the only ones that can skip the log, by passing false for
		/// isLogPrintEnabled.
		/// </summary>
		public static string GetString(string key, bool isLogPrintEnabled = true)
		{
			string value = Vconf.GetString(key);
			if (isLogPrintEnabled)
			{
				VPATLogger.Error("key = " + key + " value = " + value);
			}
			return value;
		}
		public static void SetInt(string key, int value)
		{
			Vconf.SetInt(key, value);
			VPATLogger.Error("key = " + key + " value = " + value);
		}
		public static void SetString(string key, string value)
		{
			Vconf.SetString(key, value);
			VPATLogger.Error("key = " + key + " value = " + value);
		}
		public static void SetBool(string key, bool value)
		{
			Vconf.SetBool(key, value);
			VPATLogger.Error("key = " + key + " value = " + value);
		}
		public static void SetDouble(string key, double value)
		{
			Vconf.SetDouble(key, value);
			VPATLogger.Error("key = " + key + " value = " + value);
		}
		public static void NotifyKeyChanged(string key, VconfCallBack callback, object userData = null)
		{
			// A null userData becomes IntPtr.Zero. Any other value is unboxed, so it must be a
			// boxed IntPtr, or the cast throws InvalidCastException.
			IntPtr ptr = userData == null ? IntPtr.Zero : (IntPtr)userData;
			Vconf.NotifyKeyChanged(key, callback, ptr);
		}
		/// <summary>
		/// Removes a callback that was registered for this key, such as one passed to
		/// NotifyKeyChanged.
		/// </summary>
		public static void IgnoreKeyChanged(string key, VconfCallBack callback)
		{
			Vconf.IgnoreKeyChanged(key, callback);
		}
	}
}

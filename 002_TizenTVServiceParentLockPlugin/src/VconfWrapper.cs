/*
 * Maps each BoolKeys value to its vconf key name and reads that boolean on request through the
 * shared Instance.
 */
using System.Collections.Generic;
using Tizen.TV.System;

namespace Tizen.TV.Service.ParentLockPlugin
{
    /// <summary>
    /// Reads the boolean vconf settings named by BoolKeys.
    /// </summary>
    public class VconfWrapper
    {
        public enum BoolKeys
        {
            VCONF_DB_MENU_SECURITY_PARENTAL_LOCK,
            VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK,
        }

        private static readonly Dictionary<BoolKeys, string> keyNames = new Dictionary<BoolKeys, string>
        {
            { BoolKeys.VCONF_DB_MENU_SECURITY_PARENTAL_LOCK, "db/menu/security/parental_lock" },
            { BoolKeys.VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK, "db/menu/system/adult_content_lock" },
        };

        public static VconfWrapper Instance { get; } = new VconfWrapper();

        public bool GetBoolVconf(BoolKeys key)
        {
            // A BoolKeys value without an entry in keyNames makes the dictionary indexer throw
            // KeyNotFoundException.
            Vconf.GetBool(keyNames[key], out bool value);
            return value;
        }
    }
}

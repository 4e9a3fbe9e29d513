/*
 * Defines the events, categories, field keys and value constants used to build KPI records. Each
 * category maps to its logical event through KPICategoryToEventMap. It also maps to the ordered
 * list of keys its record carries through KPIDataCategoryToKeyListMap. The _VW variants share
 * their base category's event and have identical key lists. IntegerTypeKeyList marks which of
 * those keys hold integer values. Both maps and the list are public static mutable collections, so
 * any change made through them is seen by every user in the process.
 */
using System.Collections.Generic;

namespace QuickLaunch.Data.KPI
{
    public class KPIDataConstants
    {
        // KPI Events
        public enum KPIDataEvent
        {
            /// <summary>
            /// The trailing comments pair each event with its category name; the underlying values
            /// are implicit, 0 through 3.
            /// </summary>
            APP_LAUNCH,           // EV001
            SELECT_2DEPTH_APP,    // EV002
            DISPLAY_HINT,         // EV003
            SELECT_HINT           // EV004
        }

        /// <summary>
        /// Implicit values: EV001=0, EV002=1, EV003=2, EV003_VW=3, EV004=4, EV004_VW=5.
        /// </summary>
        public enum KPIDataCategory
        {
            EV001,
            EV002,
            EV003,
            EV003_VW,
            EV004,
            EV004_VW,
            /// <summary>
            /// MAIN is an alias with value 1, identical to EV002. The two compare equal, MAIN finds
            /// the EV002 entries in both maps, and ToString on either may return either name.
            /// </summary>
            MAIN = EV002
        }

        public enum KPISelectedType
        {
            /// <summary>
            /// Starts at 1, so value 0 has no name and default(KPISelectedType) formats as "0".
            /// </summary>
            HORIZONTAL = 1
        }

        /// <summary>
        /// The mapping is many-to-one: EV003 and EV003_VW both give DISPLAY_HINT, so the event
        /// alone cannot tell which variant was recorded.
        /// </summary>
        public static Dictionary<KPIDataCategory, KPIDataEvent> KPICategoryToEventMap =
            new Dictionary<KPIDataCategory, KPIDataEvent>
            {
                { KPIDataCategory.EV001, KPIDataEvent.APP_LAUNCH },
                { KPIDataCategory.EV002, KPIDataEvent.SELECT_2DEPTH_APP },
                { KPIDataCategory.EV003, KPIDataEvent.DISPLAY_HINT },
                { KPIDataCategory.EV003_VW, KPIDataEvent.DISPLAY_HINT },
                { KPIDataCategory.EV004, KPIDataEvent.SELECT_HINT },
                { KPIDataCategory.EV004_VW, KPIDataEvent.SELECT_HINT }
            };

        // KPI Event Keys
        public const string SESSION_ID = @"session_id";
        /// <summary>
        /// These are the literal key strings that the key lists below refer to, so renaming a value
        /// changes every list that uses it.
        /// </summary>
        public const string SHOW = @"show";
        public const string BIXBY_READY = @"bixby_ready";
        public const string TNC = @"tnc";
        public const string SECOND_DEPTH_APP = @"2depth_app";
        public const string CONTEXT = @"context";
        public const string HINT1 = @"hint1";
        public const string HINT2 = @"hint2";
        public const string HINT3 = @"hint3";
        public const string RCMD_CNT = @"rcmd_cnt";
        public const string FOCUSED_APP = @"focused_app";
        public const string HINT1_TYPE = @"hint1_type";
        public const string HINT2_TYPE = @"hint2_type";
        public const string HINT3_TYPE = @"hint3_type";
        public const string SELECTED_HINT = @"selected_hint";
        public const string HINT_POSITION = @"hint_position";
        public const string HINT_TYPE = @"hint_type";
        public const string HINT_LIST = @"hint_list";
        public const string HINT_TYPE_LIST = @"hint_type_list";
        public const string SELECTED_TYPE = @"selected_type";
        public const string BIXBY_SCORE = @"bixby_score";

        /// <summary>
        /// Lists are ordered, and session_id is first in every one. For example, EV002 holds
        /// exactly session_id then 2depth_app. Each _VW list is a separate List instance with the
        /// same contents as its base, so editing one does not change the other.
        /// </summary>
        public static Dictionary<KPIDataCategory, List<string>> KPIDataCategoryToKeyListMap =
            new Dictionary<KPIDataCategory, List<string>>
            {
                { KPIDataCategory.EV001, new List<string> { SESSION_ID, SHOW, BIXBY_READY, TNC } },
                { KPIDataCategory.EV002, new List<string> { SESSION_ID, SECOND_DEPTH_APP } },
                {
                    KPIDataCategory.EV003,
                    new List<string>
                    {
                        SESSION_ID,
                        CONTEXT,
                        HINT1,
                        HINT2,
                        HINT3,
                        RCMD_CNT,
                        FOCUSED_APP,
                        HINT1_TYPE,
                        HINT2_TYPE,
                        HINT3_TYPE
                    }
                },
                {
                    KPIDataCategory.EV003_VW,
                    new List<string>
                    {
                        SESSION_ID,
                        CONTEXT,
                        HINT1,
                        HINT2,
                        HINT3,
                        RCMD_CNT,
                        FOCUSED_APP,
                        HINT1_TYPE,
                        HINT2_TYPE,
                        HINT3_TYPE
                    }
                },
                {
                    KPIDataCategory.EV004,
                    new List<string>
                    {
                        SESSION_ID,
                        SELECTED_HINT,
                        HINT_POSITION,
                        CONTEXT,
                        FOCUSED_APP,
                        HINT_TYPE,
                        HINT_LIST,
                        HINT_TYPE_LIST,
                        SELECTED_TYPE,
                        BIXBY_SCORE
                    }
                },
                {
                    KPIDataCategory.EV004_VW,
                    new List<string>
                    {
                        SESSION_ID,
                        SELECTED_HINT,
                        HINT_POSITION,
                        CONTEXT,
                        FOCUSED_APP,
                        HINT_TYPE,
                        HINT_LIST,
                        HINT_TYPE_LIST,
                        SELECTED_TYPE,
                        BIXBY_SCORE
                    }
                }
            };

        /// <summary>
        /// Integer flag values; keys such as show, bixby_ready and tnc are listed below as
        /// integer-typed.
        /// </summary>
        public const int ON = 1;
        public const int OFF = 0;

        /// <summary>
        /// Plain string labels, unlike the integer ON/OFF values above.
        /// </summary>
        public const string DEFAULT = @"default";
        public const string AI = @"AI";

        /// <summary>
        /// Six keys are integer-typed: show, bixby_ready and tnc from EV001, rcmd_cnt from EV003,
        /// and hint_position and selected_type from EV004. Every other key, such as session_id or
        /// hint1, is absent here, and EV002 contributes none.
        /// </summary>
        public static List<string> IntegerTypeKeyList = new List<string>()
        {
            SHOW,
            BIXBY_READY,
            TNC,
            RCMD_CNT,
            HINT_POSITION,
            SELECTED_TYPE
        };
    }
}

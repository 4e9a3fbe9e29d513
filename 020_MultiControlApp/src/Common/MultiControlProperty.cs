/*
 * Keeps five app settings in memory and mirrors each one into Tizen Preference storage under its
 * own key. On first access the private constructor sets defaults. Then, for each key, it either
 * loads the stored value or, when the key is absent, writes the default. Enum settings are stored
 * as ints and cast back on load, while LastLayout is stored as a string. Setters change the field
 * first and then persist it, and write errors are only logged, so the in-memory value can differ
 * from storage after a failed write.
 */
using System;
using System.Linq;
using Tizen.Applications;

namespace MultiControlApp.Common
{
    internal class MultiControlProperty
    {
        private static MultiControlProperty _instance;
        public static MultiControlProperty Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MultiControlProperty();
                }
                return _instance;
            }
        }

        private readonly string KEY_ACTIVATION = "MCA_ACTIVATION";
        public Activation IsActivated
        { 
            get
            {
                return isActivated;
            }

            set
            {
                // Writes only when the value actually changes, so assigning the current value
                // causes no storage access; the other enum setters follow the same rule.
                if(isActivated != value)
                {
                    isActivated = value;
                    var data = (KEY_ACTIVATION, (int)isActivated);
                    UpdateProperty(data);
                }
            }
        }
        private readonly string KEY_AUTOCONNECTION = "MCA_AUTOCONNECTION";
        public AutoConnection AutoConnectionValue
        { 
            get
            {
                return autoConnection;
            }

            set
            {
                if(autoConnection != value)
                {
                    autoConnection = value;
                    var data = (KEY_AUTOCONNECTION, (int)autoConnection);
                    UpdateProperty(data);
                }
            }
        }
        private readonly string KEY_SIMULATOR = "MCA_SIMULATOR";
        public Simulator SimulatorMode
        { 
            get
            {
                return simulatorMode;
            }
            set
            {
                if (simulatorMode != value)
                {
                    simulatorMode = value;
                    var data = (KEY_SIMULATOR, (int)simulatorMode);
                    UpdateProperty(data);
                }
            }
        }   
        private readonly string KEY_LAST_LAYOUT = "MCA_LAST_LAYOUT";
        public string LastLayout
        {
            get
            {
                return lastLayout;
            }
            // Unlike the enum settings, this setter writes on every assignment, even when the
            // value is unchanged.
            set
            {
                lastLayout = value;
                var data = (KEY_LAST_LAYOUT, lastLayout);
                UpdateProperty (data);
            }
        }
        private readonly string KEY_LAST_GUEST_DIRECTION = "MCA_LAST_DIRECTION";
        public GuestDirection lastDirection
        {
            get { return direction; }
            set
            {
                if (direction != value)
                {
                    direction = value;
                    var data = (KEY_LAST_GUEST_DIRECTION, (int)direction);
                    UpdateProperty(data);
                }
            }
        }

        private Activation isActivated;
        private AutoConnection autoConnection;
        private Simulator simulatorMode;
        private string lastLayout;
        private GuestDirection direction;
        /// <summary>
        /// Defaults used when nothing is stored: ENABLE activation, ALWAYS auto-connection,
        /// simulator OFF, empty layout and NONE direction. Each field is assigned before its key is
        /// checked, so the else branches have a value to persist.
        /// </summary>
        private MultiControlProperty()
        {
            isActivated = Activation.ENABLE;
            autoConnection = AutoConnection.ALWAYS;
            simulatorMode = Simulator.OFF;
            lastLayout = string.Empty;
            direction = GuestDirection.NONE;

            bool contains = Preference.Contains(KEY_ACTIVATION);
            if (contains)
            {
                isActivated = (Activation)Preference.Get<int>(KEY_ACTIVATION);
            }
            else
            {
                var data = (KEY_ACTIVATION, (int)isActivated);
                UpdateProperty(data);
            }

            contains = Preference.Contains(KEY_AUTOCONNECTION);
            if (contains)
            {
                autoConnection = (AutoConnection)Preference.Get<int>(KEY_AUTOCONNECTION);
            }
            else
            {
                var data = (KEY_AUTOCONNECTION, (int)autoConnection);
                UpdateProperty(data);
            }

            contains = Preference.Contains( KEY_SIMULATOR );
            if (contains)
            {
                simulatorMode = (Simulator)Preference.Get<int>(KEY_SIMULATOR);
            }
            else
            {
                var data = (KEY_SIMULATOR, (int)simulatorMode);
                UpdateProperty(data);
            }

            contains = Preference.Contains(KEY_LAST_LAYOUT);
            if (contains)
            {
                lastLayout = Preference.Get<string>(KEY_LAST_LAYOUT);
            }
            else
            {
                // On first run this persists the empty string as the initial layout.
                var data = (KEY_LAST_LAYOUT, lastLayout);
                UpdateProperty(data);
            }

            contains = Preference.Contains(KEY_LAST_GUEST_DIRECTION);
            if (contains)
            {
                direction = (GuestDirection)Preference.Get<int>(KEY_LAST_GUEST_DIRECTION);
            }
            else
            {
                var data = (KEY_LAST_GUEST_DIRECTION, (int)direction);
                UpdateProperty(data);
            }
        }

        /// <summary>
        /// The two overloads are picked by the tuple's second element type: int for the enum
        /// settings, string for LastLayout. The value is boxed to object before Set. Any exception
        /// is logged and swallowed, so callers never see a failed write.
        /// </summary>
        private void UpdateProperty((string key, int value) data)
        {
            try
            {
                Preference.Set(data.key, (object)data.value);
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message);
            }
        }

        private void UpdateProperty((string key, string value) data)
        {
            try
            {
                Preference.Set(data.key, (object)data.value);
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message);
            }
        }
    }
}

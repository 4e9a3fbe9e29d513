/*
 * Runs the configuration screen as a small state machine and keeps the layers and views it shows.
 * A lazily created shared instance holds CurrentState, which starts at Unload. MoveNext looks up
 * the pair of current state and trigger in a fixed transition table, stores the result and then
 * acts on it: it builds the guest or host view, shows and raises the window, or re-enables the
 * guest's About button. The host layer exists only when host mode was active at construction, and
 * RemoveAllLayers checks the same flag before removing it.
 */
using System;
using System.Collections.Generic;
using MultiControlApp.Common;
using MultiControlApp.MCF;
using MultiControlApp.MultiControl;

namespace MultiControlApp.View
{
    internal class ConfigurationHandler
    {
        /// <summary>
        /// Dictionary key pairing a state with a trigger; Equals and GetHashCode compare by value,
        /// so the new key that GetNext builds for each lookup finds the entry created in the
        /// constructor.
        /// </summary>
        private class StateTransition
        {
            readonly ConfigurationState CurrentState;
            readonly StateTrigger StateTrigger;

            /// <summary>
            /// Configure state transition combination with current state and input(StateTrigger) action.
            /// </summary>
            /// <param name="currentState">Current state</param>
            /// <param name="command">Action which triggers moving to next state</param>
            public StateTransition(ConfigurationState currentState, StateTrigger command)
            {
                CurrentState = currentState;
                StateTrigger = command;
            }

            /// <summary>
            /// Overrides function for transition key.
            /// </summary>
            /// <param name="obj">object of ConfigurationState.StateTransition class</param>
            public override bool Equals(object obj)
            {
                StateTransition other = obj as StateTransition;
                // The as-cast yields null for any other type, so comparing with a
                // non-StateTransition returns false rather than throwing.
                return other != null && this.CurrentState == other.CurrentState && this.StateTrigger == other.StateTrigger;
            }

            /// <summary>
            /// Overrides function for transition key.
            /// </summary>
            public override int GetHashCode()
            {
                // Equal state and trigger always give the same hash, which the dictionary needs
                // alongside Equals.
                return 17 + 31 * CurrentState.GetHashCode() + 31 * StateTrigger.GetHashCode();
            }
        }

        ConfigurationActivity currentActivity = ConfigurationActivity.None;

        public Tizen.NUI.Layer guideLayer = new Tizen.NUI.Layer();

        public Tizen.NUI.Layer guestLayer = new Tizen.NUI.Layer();

        /// <summary>
        /// Null unless host mode was active when the constructor ran.
        /// </summary>
        public Tizen.NUI.Layer hostLayer; // in order to show when host and guest settings display are different (tablet host, tv guest) 
        static ConfigurationHandler _instance;
        public static ConfigurationHandler Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_instance == null)
                {
                    _instance = new ConfigurationHandler();
                }
                return _instance;
            }
        }

        public HostView hostConfigurationView;
        public GuestView guestConfigurationView;
        public GuideFromWorkspace guideFromWorkspace;

        /// <summary>
        /// Sets isLayerless and clears focus before the layers leave the window.
        /// </summary>
        public void RemoveAllLayers()
        {
            isLayerless = true;
            Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().ClearFocus();
            Tizen.NUI.Window.Instance.RemoveLayer(guestLayer);
            Tizen.NUI.Window.Instance.RemoveLayer(guideLayer);
            if (DeviceProfile.Instance.IsHostModeActivated)
                Tizen.NUI.Window.Instance.RemoveLayer(hostLayer); // for host device(tablet), when display is different
        }

        /// <summary>
        /// Maps a current state and trigger to the next state; a pair with no entry is an invalid
        /// transition.
        /// </summary>
        Dictionary<StateTransition, ConfigurationState> transitions;
        public ConfigurationState CurrentState { get; private set; } // let global state

        public bool isLayerless = true;

        public ConfigurationHandler()
        {
            CurrentState = ConfigurationState.Unload;
            // Launch is accepted only from Unload, SetDone only from Showing, and ForceDone is the
            // only way out of Hijeck; Show is accepted from CreateUI and Resume, and both OnResume
            // and OnResumeFromGuide lead from Pause to Resume.
            transitions = new Dictionary<StateTransition, ConfigurationState>
            {
                { new StateTransition(ConfigurationState.Unload, StateTrigger.Launch), ConfigurationState.CreateUI },
                { new StateTransition(ConfigurationState.CreateUI, StateTrigger.Show), ConfigurationState.Showing },
                { new StateTransition(ConfigurationState.Showing, StateTrigger.SetDone), ConfigurationState.Unload },
                { new StateTransition(ConfigurationState.Showing, StateTrigger.OnPause), ConfigurationState.Pause },
                { new StateTransition(ConfigurationState.Showing, StateTrigger.BackgroundConnected), ConfigurationState.Hijeck },
                { new StateTransition(ConfigurationState.Resume, StateTrigger.Show), ConfigurationState.Showing },
                { new StateTransition(ConfigurationState.Pause, StateTrigger.OnResume), ConfigurationState.Resume },
                { new StateTransition(ConfigurationState.Pause, StateTrigger.BackgroundConnected), ConfigurationState.Hijeck },
                { new StateTransition(ConfigurationState.Hijeck, StateTrigger.ForceDone), ConfigurationState.Unload },
                { new StateTransition(ConfigurationState.Pause, StateTrigger.OnResumeFromGuide), ConfigurationState.Resume },
            };
            // The host layer is allocated only here, so it stays null if host mode is turned on
            // later.
            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                Logger.Info("IsHostModeActivated? " + DeviceProfile.Instance.IsHostModeActivated + " Host Layer initialised");
                hostLayer = new Tizen.NUI.Layer();
            }
            else
            {
                Logger.Info("Your host layer is not initialised.");
            }
        }

        /// <summary>
        /// Reads the table without changing CurrentState. For example, from Pause the trigger Show
        /// has no entry and throws, while OnResume returns Resume.
        /// </summary>
        public ConfigurationState GetNext(StateTrigger command)
        {
            StateTransition transition = new StateTransition(CurrentState, command);
            ConfigurationState nextState;

            if (!transitions.TryGetValue(transition, out nextState))
            {
                throw new Exception("Invalid transition: " + CurrentState + " -> " + command);
            }
            return nextState;
        }

        public ConfigurationState MoveNext(StateTrigger command)
        {
            ConfigurationState prevState = CurrentState;
            // An invalid trigger is logged here rather than thrown to the caller, and CurrentState
            // keeps the value it had before.
            try
            {
                CurrentState = GetNext(command);
            }
            catch (Exception e)
            {
                Logger.Error("State is invalid " + e.Message + " " + e.StackTrace);
            }

            // The side effects depend on the state now current, not on the trigger, apart from the
            // Resume case.
            switch (CurrentState)
            {
                case ConfigurationState.Unload:
                break;
                case ConfigurationState.CreateUI:
                // A guest view is built when host mode is off or the role is GUEST; a host view is
                // built only for a host-mode device in a non-guest role.
                if (!DeviceProfile.Instance.IsHostModeActivated)
                {
                    guestConfigurationView = new GuestView(); // always Guest OSD if non tablet.
                    Logger.Info("Create Guest View");
                }
                else if (MyRole.Instance.CurrentRole == Role.GUEST)
                {
                    guestConfigurationView = new GuestView(); // Guest OSD if tablet is Guest.
                    Logger.Info("Create Guest View");
                }
                else
                {
                    Logger.Info("Create Host View--------------------------------------------------");
                    hostConfigurationView = new HostView();

                }
                break;
                case ConfigurationState.Showing:
                Logger.Info("Show View----------------------------------");
                // The window is shown and then raised so that it comes to the front.
                Tizen.NUI.Window.Instance.Show();
                Tizen.NUI.Window.Instance.Raise();
                break;
                case ConfigurationState.Resume:
                Logger.Info("re-show configuration view----------------------------------on Resume");
                // Only a resume that comes from the guide re-enables and focuses the About button;
                // a plain OnResume only logs.
                if (command == StateTrigger.OnResumeFromGuide)
                {
                    Logger.Info("OnResume Triggered from Guest first trying from guest guest guest");
                    guestConfigurationView.buttonAbout.Disabled = false;
                    Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(guestConfigurationView.buttonAbout);
                    guestConfigurationView?.iconButton?.Show();
                }
                break;

                case ConfigurationState.Pause:
                Logger.Info("Pause configuration view. ");
                break;
                case ConfigurationState.Hijeck:
                Logger.Info("background connected");
                break;
            }

            Logger.Info($"prv {prevState} -> cur {CurrentState}");
            return CurrentState;
        }
    }
}

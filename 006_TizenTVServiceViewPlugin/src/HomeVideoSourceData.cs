/*
 * Holds one home video source entry: the input source, MBR index, TV Plus modes, play URL and
 * action, a display name and icon, and several lock flags. Compare sorts the difference from
 * another entry into one of three outcomes, so a caller can tell a full change from a change to
 * the name or icon only. GetLaunchData turns the entry into string key/value launch parameters.
 * LockState combines the lock flags, and the rating and PIN-unlock flags are refreshed through
 * HomeVideoUtil only for recent TV entries.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;
using HybridTypes = Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class HomeVideoSourceData
    {
        internal enum HomeVideoDataUpdateType
        {
            NotUpdated,
            FullUpdated,
            UIDataUpdated,
        }

        /// <summary>
        /// For a recent entry a PIN unlock beats all three locks, e.g. ratingLock true with
        /// tempUnlock true gives false; otherwise any of isLock, ratingLock or forceLock locks it.
        /// A non-recent entry reports only isLock.
        /// </summary>
        public bool LockState
        {
            get
            {
                if (isRecent == true)
                {
                    return tempUnlock ? false : ((isLock || ratingLock) || forceLock);
                }
                else
                {
                    return isLock;
                }
            }
        }

        public Types.Source source = Types.Source.NONE;
        public bool isTVPlus = false;

        public SourceMbrActivityIndex mbrIndex = SourceMbrActivityIndex.Undefined;
        public HybridTypes.AntennaMode TVPlusAntennaMode = HybridTypes.AntennaMode.None;
        public HybridTypes.ServiceMode TVPlusServiceMode = HybridTypes.ServiceMode.None;

        public string action_play_url = "";
        public ActionType action_type = ActionType.Unknown;

        public string sourceName = "";
        public string sourceIcon = "";

        public bool isRecent = false;
        public bool isLock = false;
        public bool forceLock = false;
        public bool ratingLock = false;
        private bool tempUnlock = false;

        public HomeVideoSourceData()
        {
        }

        public void Print(string id)
        {
            FSLogger.DebugC("----------------------------");
            FSLogger.DebugC("ID: %s1", id);
            FSLogger.DebugC("source: %s1, mbr index: %s2", FSLogger.GetEnumName(source), FSLogger.GetEnumName(mbrIndex));
            FSLogger.DebugC("action_play_url: %s1, (%s2)", action_play_url, FSLogger.GetEnumName(action_type));
            FSLogger.DebugC("lock: %s1", isLock ? "locked" : "unlocked");
            if (isRecent == true)
            {
                FSLogger.DebugC("ratingLock: %s1, tempUnlock: %s2", ratingLock ? "locked" : "unlocked", tempUnlock ? "unlocked" : "");
            }

            if (isTVPlus)
            {
                FSLogger.DebugC("TVPlus AntennaMode: %s1, ServiceMode: %s2", FSLogger.GetEnumName(TVPlusAntennaMode), FSLogger.GetEnumName(TVPlusServiceMode));
            }
            FSLogger.DebugC("----------------------------");
        }

        /// <summary>
        /// Full equality is tested first, so UIDataUpdated means the source fields match but the
        /// name or icon differs; any difference in a source field gives FullUpdated, e.g. a changed
        /// isLock.
        /// </summary>
        public HomeVideoDataUpdateType Compare(HomeVideoSourceData other)
        {
            if (Equals(other))
            {
                return HomeVideoDataUpdateType.NotUpdated;
            }
            else if (CompareSourceData(other) && !CompareUIData(other))
            {
                return HomeVideoDataUpdateType.UIDataUpdated;
            }
            else
            {
                return HomeVideoDataUpdateType.FullUpdated;
            }
        }

        /// <summary>
        /// Of the lock flags only isLock is compared, so a change to forceLock, ratingLock or
        /// tempUnlock alone gives NotUpdated. A null other throws NullReferenceException.
        /// </summary>
        public bool CompareSourceData(HomeVideoSourceData other)
        {
            return
                source == other.source &&
                isTVPlus == other.isTVPlus &&
                mbrIndex == other.mbrIndex &&
                action_play_url == other.action_play_url &&
                action_type == other.action_type &&
                isRecent == other.isRecent &&
                isLock == other.isLock;
        }

        public bool CompareUIData(HomeVideoSourceData other)
        {
            return
                sourceName == other.sourceName &&
                sourceIcon == other.sourceIcon;
        }

        public bool Equals(HomeVideoSourceData other)
        {
            return CompareSourceData(other) && CompareUIData(other);
        }

        /// <summary>
        /// A TV Plus entry also needs the TVPlusRestriction config above 0; at 0 or below it has no
        /// valid URL even when one is set.
        /// </summary>
        public bool HasValidActionPlayUrl()
        {
            if (isTVPlus)
            {
                int tvPlusRestriction;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TVPlusRestriction, out tvPlusRestriction);
                if (tvPlusRestriction <= 0)
                {
                    return false;
                }
            }
            return !string.IsNullOrEmpty(action_play_url);
        }

        public Dictionary<string, string> GetLaunchData()
        {
            var appControlData = new Dictionary<string, string>();

            // Source and MBR index are written as their integer enum values, and both are left out
            // when the source is NONE.
            if (source != Types.Source.NONE)
            {
                appControlData.Add("change_source", ((int)source).ToString());
                appControlData.Add("mbrIndex", ((int)mbrIndex).ToString());
            }
            else
            {
                FSLogger.ErrorC("Source is Undefined!!! Do not add change_source");
            }

            // Name and icon are only added together, when both are non-empty.
            if (!string.IsNullOrEmpty(sourceName) && !string.IsNullOrEmpty(sourceIcon))
            {
                appControlData.Add("sourceName", sourceName);
                appControlData.Add("sourceIcon", sourceIcon);
            }

            // The service id URL is passed only for the TV source, and only if
            // HasValidActionPlayUrl also accepts it.
            if ((int)source == (int)Types.Source.TV && HasValidActionPlayUrl())
            {
                appControlData.Add("change_source_with_svcid", action_play_url);
            }

            appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            // Any remote type other than MBR, SBR or UPC is sent as "unknown".
            var remoteType = "unknown";
            switch (BPIFactory.GetInstance().RemoteType())
            {
            case RemoteType.MBR:
                remoteType = RemoteType.MBR.ToString();
                break;
            case RemoteType.SBR:
                remoteType = RemoteType.SBR.ToString();
                break;
            case RemoteType.UPC:
                remoteType = RemoteType.UPC.ToString();
                break;
            }

            appControlData.Add("input_type", remoteType);

            return appControlData;
        }

        /// <summary>
        /// A given value is stored as is; with no value the flag is cleared and then computed only
        /// for a recent TV entry with parental lock enabled, from the TV Plus or the regular TV
        /// rating state.
        /// </summary>
        public void UpdateRatingLockState(bool? state = null)
        {
            if (state != null)
            {
                ratingLock = (bool)state;
            }
            else
            {
                ratingLock = false;
                if ((int)source != (int)Types.Source.TV || isRecent == false)
                {
                    return;
                }
                if (!HomeVideoUtil.IsParentalLockEnabled())
                {
                    return;
                }

                if (isTVPlus)
                {
                    ratingLock = HomeVideoUtil.GetCurrentTVPlusRatingLockedState();
                }
                else
                {
                    ratingLock = HomeVideoUtil.GetCurrentTVRatingLockedState();
                }

                FSLogger.InfoC("Rating Lock: %s1", ratingLock ? "lock" : "unlock");
            }
        }

        /// <summary>
        /// Cleared first, then set only for a recent TV entry, from whether its channel was
        /// unlocked by PIN; LockState uses it to override the locks.
        /// </summary>
        public void UpdateTempUnlockState()
        {
            tempUnlock = false;
            if ((int)source != (int)Types.Source.TV || isRecent == false)
            {
                return;
            }

            tempUnlock = HomeVideoUtil.ChannelIsUnlockedByPIN();
            FSLogger.InfoC("Unlock by pin: %s1", tempUnlock ? "unlock" : "lock");
        }

        public bool GetTempUnlockState()
        {
            return tempUnlock;
        }

        public void ResetTempUnlockState()
        {
            tempUnlock = false;
        }

        /// <summary>
        /// Clears only the forced lock, so LockState for a recent entry then rests on isLock,
        /// ratingLock and tempUnlock.
        /// </summary>
        public void ResetForceLockState()
        {
            forceLock = false;
            FSLogger.InfoC("Reset Forced Lock to False");
        }
    }
}

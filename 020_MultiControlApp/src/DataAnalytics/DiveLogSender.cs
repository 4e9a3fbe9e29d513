/*
 * Builds one analytics event at a time as text and hands it to the platform event log. Add methods
 * append "key=value;" entries to a shared description and set the event name and category.
 * PackMessage turns the entries into a braced block, and Send checks the three fields, logs,
 * writes and then clears them. Connection timing is kept apart: ConnectionEstablish stores a start
 * time that lasts across sends, and ConnectionWithDraw turns the elapsed seconds into a level and
 * appends duration and device entries for an end event. Builder methods return the same instance,
 * so calls chain.
 */
using MultiControlApp.Common;
using System;
using MultiControlApp.MultiControl;
using System.Collections.Generic;
using Tizen.TV.Logger;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.DataAnalytics
{
    public sealed class DiveLogSender : ILogSender
    {
        /// <summary>
        /// Event name and category start empty and are set by the Add and connection methods; Send
        /// refuses to run while either is empty.
        /// </summary>
        private string eventName = string.Empty;
        private string category = string.Empty;

        /// <summary>
        /// Unix seconds when the current connection began, or 0 when none is open; ResetMessage
        /// leaves it alone, so it lasts across sends.
        /// </summary>
        private long durationTime = 0;
        /// <summary>
        /// Bucket from 1 to 9 set by SetDurationLevel; it is read only when the duration entry is
        /// appended.
        /// </summary>
        private int durationLevel = 0;

        /// <summary>
        /// Accumulated "key=value;" entries: AddCopy with a device type of value 3 and "TEXT", then
        /// AddAppId("x"), gives "copy=03_TEXT;appid=x;".
        /// </summary>
        private string description = string.Empty;

        #region message key
        /// <summary>
        /// Keys always return fixed text; the empty setters drop any value assigned to them.
        /// </summary>
        public string KEY_COPY { get => "copy"; set { } }
        public string KEY_DRAG { get => "dd"; set { } }
        public string KEY_FG_APPID { get => "appid"; set { } }
        public string KEY_ERROR { get => "error"; set { } }
        public string KEY_DURATION { get => "dur"; set { } }
        public string KEY_DEVICE { get => "device"; set { } }
        #endregion message key

        private const string EVENT_USE_MC = "USE_MC";
        private const string EVENT_END_MC = "END_MC";
        private const string CATEGORY_1 = "EV001";
        private const string CATEGORY_2 = "EV002";

        public DiveLogSender()
        {

        }

        /// <summary>
        /// Like the keys, these ignore assignments; Message shows the description as it stands,
        /// before or after packing.
        /// </summary>
        public string SERVICE_NAME { get => "25_multicontrol"; set { } }
        public string Message { get => description; set { } }
        public string EVENT_NAME { get => eventName; set { } }
        public string CATEGORY { get => category; set { } }

        public ILogSender AddCopy(DeviceType fromDeviceType, string contentType)
        {
            // "{0:D2}" pads the enum's numeric value to two digits, so value 3 becomes "03" and 12
            // stays "12".
            string deviceType = string.Format("{0:D2}", (int)fromDeviceType);
            description = description.Insert(description.Length, $"{KEY_COPY}={deviceType}_{contentType};");

            //securing mandatory value
            category = CATEGORY_1;
            eventName = EVENT_USE_MC;

            return this;
        }
        public ILogSender AddDrag(DeviceType fromDeviceType, DeviceType toDeviceType, string contentType)
        {
            string from = string.Format("{0:D2}", (int)fromDeviceType);
            string to = string.Format("{0:D2}", (int)toDeviceType);
            // The entry reads source_target_type, for example "dd=01_03_TEXT;", so the order of
            // the two device arguments sets the direction.
            description = description.Insert(description.Length, $"{KEY_DRAG}={from}_{to}_{contentType};");

            //securing mandatory value
            category = CATEGORY_1;
            eventName = EVENT_USE_MC;

            return this;
        }
        /// <summary>
        /// Only appends; the event name and category must come from another Add or connection call
        /// before Send.
        /// </summary>
        public ILogSender AddAppId(string fgAppId)
        {
            description = description.Insert(description.Length, KEY_FG_APPID + "=" + fgAppId + ";");
            return this;
        }
        public ILogSender AddError(string error)
        {
            description = description.Insert(description.Length, KEY_ERROR + "=" + error + ";");
            return this;
        }

        public void Send()
        {
            // Any empty field throws InvalidOperationException and leaves the message as it was,
            // so the built entries are not cleared.
            if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(eventName) || string.IsNullOrEmpty(description))
            {
                throw new System.InvalidOperationException("Mandatory value is null");
            }
            Logger.Info($"DIVE : {SERVICE_NAME}|{eventName}|{category}|{description}");
            Tizen.TV.Logger.Logger.AddEventLogSync(SERVICE_NAME, eventName, category, description);
            // Fields are cleared only after the event log call returns; if that call throws, the
            // built message stays in place.
            ResetMessage();
            return;
        }

        public void ResetMessage()
        {
            description = string.Empty;
            category = string.Empty;
            eventName = string.Empty;
            // durationTime is not touched here, so a connection started before a send keeps its
            // start time.
            durationLevel = 0;
            return;
        }

        public ILogSender PackMessage()
        {
            // Drops the last character, the trailing ';', and wraps the rest in braces:
            // "copy=03_TEXT;appid=x;" becomes "{copy=03_TEXT;appid=x}". At least one entry must be
            // present; on empty text Remove gets index -1 and throws ArgumentOutOfRangeException.
            description = "{" + description.Remove(description.Length - 1) + "}";
            return this;
        }

        public void ConnectionEstablish()
        {
            // A second start while a connection is open keeps the earlier time, so the duration
            // covers the whole span.
            if (durationTime > 0)
            {
                Logger.Info("DIVE : already connection is staying");
                return;
            }

            durationTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Logger.Info("DIVE : start connection " + durationTime);
        }

        public void ConnectionWithDraw(DeviceType host, List<DeviceType> guests)
        {
            // If no start was recorded, durationTime is 0 and the gap is the whole Unix time,
            // which falls into level 9.
            long durationTimeEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Logger.Info($"DIVE : end connection {durationTimeEnd} from {durationTime}");
            SetDurationLevel(durationTimeEnd - durationTime);

            AddDuration();
            AddDevices(host, guests);

            // Set after the entries so this message is reported as the end-of-connection event;
            // durationTime back at 0 lets the next ConnectionEstablish record a fresh start.
            category = CATEGORY_2;
            eventName = EVENT_END_MC;
            durationTime = 0;
        }

        private void AddDuration()
        {
            description = description.Insert(description.Length, $"{KEY_DURATION}={durationLevel};");
        }

        public void AddDevices(DeviceType host, List<DeviceType> guests)
        {
            string sHost = string.Format("{0:D2}", (int)host);
            // Sorts the caller's list in place by enum order, so the same set of guests always
            // yields the same text.
            guests.Sort((d1, d2) => (d1.CompareTo(d2)));

            string guestDevices = string.Empty;
            guests.ForEach(device =>
            {
                guestDevices += string.Format("{0:D2}", (int)device);
            });

            // Guests are joined with no separator: a host of value 1 with guests of values 4 and 2
            // gives "device=01_0204;", and no guests gives "device=01_;".
            description = description.Insert(description.Length, $"{KEY_DEVICE}={sHost}_{guestDevices};");
        }

        private void SetDurationLevel(long gap)
        {
            // Starts at 1, so gaps under 10 seconds, negative ones included, end at level 1.
            durationLevel = 1;

            Logger.Info($"DIVE : duration seconds[{gap}]");

            // Upper bounds are exclusive: under 10 s is 1, under 5 min 2, under 30 min 3, under 1
            // h 4, under 2 h 5, under 4 h 6, under 8 h 7, under 16 h 8, anything longer 9. For
            // example 400 seconds fails the 300 check and passes the 1800 one, giving 3.
            if (gap < 10)
            {
                return;
            }
            else if (gap < 5 * 60)
            {
                durationLevel = 2;
            }
            else if (gap < 30 * 60)
            {
                durationLevel = 3;
            }
            else if (gap < 1 * 60 * 60)
            {
                durationLevel = 4;
            }
            else if (gap < 2 * 60 * 60)
            {
                durationLevel = 5;
            }
            else if (gap < 4 * 60 * 60)
            {
                durationLevel = 6;
            }
            else if (gap < 8 * 60 * 60)
            {
                durationLevel = 7;
            }
            else if (gap < 16 * 60 * 60)
            {
                durationLevel = 8;
            }
            else
                durationLevel = 9;
        }



        #region for UT
        /// <summary>
        /// Public wrappers that let tests reach the private duration and device steps directly.
        /// </summary>
        public void AddDurationTest()
        {
            AddDuration();
        }
        public void AddDevicesTest(DeviceType host, List<DeviceType> guests)
        {
            AddDevices(host, guests);
        }
        public void SetDurationLevelTest(long gap)
        {
            SetDurationLevel(gap);
        }
        #endregion for UT
    }//!--- class : DiveLogSender
}//!--- end of namespace MultiControlApp.DataAnalytics

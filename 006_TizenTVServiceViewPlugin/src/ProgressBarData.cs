using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Progress of a video tile's programme: the share of the time from display_from to
    /// display_until that has passed, and the minutes left. The time given as display_current
    /// (or, without it, the clock) moves on by the time passed since UpdateData.
    /// </summary>
    internal class ProgressBarData
    {
        private bool isProgress = false;
        private uint displayFrom = 0;
        private uint displayUntil = 0;
        private uint displayCurrent = 0;
        private DateTime updatedAt = DateTime.UtcNow;
        private uint now = 0;
        private int progress = 0;

        /// <summary>
        /// True when the latest UpdateProgress found the current time inside the range.
        /// </summary>
        public bool ShowProgress { get; private set; } = false;

        public void UpdateData(bool isProgress, string from, string until, string current)
        {
            this.isProgress = isProgress;
            updatedAt = DateTime.UtcNow;
            if (!isProgress)
            {
                ShowProgress = false;
                return;
            }

            try
            {
                displayFrom = uint.Parse(from, NumberStyles.Any, CultureInfo.InvariantCulture);
                displayUntil = uint.Parse(until, NumberStyles.Any, CultureInfo.InvariantCulture);
                displayCurrent = string.IsNullOrEmpty(current)
                    ? (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                    : uint.Parse(current, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
                FSLogger.ErrorC("from-current-until = %s1-%s2-%s3", from, current, until);
                this.isProgress = false;
                ShowProgress = false;
            }
        }

        /// <summary>
        /// Recomputes the progress for the time passed since UpdateData. Outside the range, or with
        /// an empty range, the progress is hidden.
        /// </summary>
        public void UpdateProgress()
        {
            if (!isProgress || displayUntil <= displayFrom)
            {
                ShowProgress = false;
                return;
            }

            now = displayCurrent + (uint)Math.Max(0, (DateTime.UtcNow - updatedAt).TotalSeconds);
            ShowProgress = now >= displayFrom && now <= displayUntil;
            progress = ShowProgress ? (int)((now - displayFrom) * 100.0d / (displayUntil - displayFrom)) : 0;
        }

        /// <summary>
        /// Percentage of the range that has passed, 0 to 100.
        /// </summary>
        public int GetProgress()
        {
            return progress;
        }

        /// <summary>
        /// Whole minutes left until display_until, or null while the progress is hidden.
        /// </summary>
        public string GetLeftTime()
        {
            if (!ShowProgress)
            {
                return null;
            }

            return ((displayUntil - now) / 60).ToString(CultureInfo.InvariantCulture);
        }
    }
}

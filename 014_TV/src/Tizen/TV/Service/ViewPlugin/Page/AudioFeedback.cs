using System;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The home's sounds: plays a pattern through the platform's feedback player until Finish.
    /// </summary>
    public class AudioFeedback
    {
        public enum Pattern
        {
            LIBERTY_VIEW_BOOTING_EFFECT,
        }

        private Feedback feedback = new Feedback();

        /// <summary>
        /// False when the player is finished or the play fails.
        /// </summary>
        public bool Play(Pattern pattern)
        {
            if (feedback == null)
            {
                return false;
            }
            try
            {
                feedback.Play(FeedbackType.Sound, pattern.ToString());
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
        }

        public void Finish()
        {
            feedback?.Stop();
            feedback = null;
        }
    }
}

/*
 * Reads the message and up to five button labels for the reset view from DataManager's current viv
 * data. The work runs once, in the private constructor, when Instance is first created. Later
 * changes in DataManager are therefore not picked up.
 */
using LitJson;
using System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Container Reset viv from Voice Engine.
    /// </summary>
    internal class ResetViewPresenter
    {
        public static readonly ResetViewPresenter Instance = new ResetViewPresenter();

        public string message { get; set; }
        public int btnOfNum { get; set; }

        public string button1Text { get; set; }
        public string button2Text { get; set; }
        public string button3Text { get; set; }
        public string button4Text { get; set; }
        public string button5Text { get; set; }

        private ResetViewPresenter()
        {
            try
            {
                message = DataManager.Instance.GetMessage();

                JsonData viv = DataManager.Instance.JVivData;

                // The first two items are read unconditionally. With more than two items, items 3
                // to 5 are read as well. Any error is logged, and the buttons not yet reached stay
                // null.
                btnOfNum = viv[Strings.STR_KEY_ITEMS].Count;

                button1Text = viv[Strings.STR_KEY_ITEMS][0][Strings.STR_KEY_TEXT].ToString();
                button2Text = viv[Strings.STR_KEY_ITEMS][1][Strings.STR_KEY_TEXT].ToString();

                if(btnOfNum > 2)
                {
                    button3Text = viv[Strings.STR_KEY_ITEMS][2][Strings.STR_KEY_TEXT].ToString();
                    button4Text = viv[Strings.STR_KEY_ITEMS][3][Strings.STR_KEY_TEXT].ToString();
                    button5Text = viv[Strings.STR_KEY_ITEMS][4][Strings.STR_KEY_TEXT].ToString();
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }
    }
}

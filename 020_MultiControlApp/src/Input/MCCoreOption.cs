using System;
using MultiControlApp.Common;
using MultiControlApp.Util;
using System.Runtime.Serialization;

namespace MultiControlApp.Input
{
/// <summary>
/// MCCore Frequency Option
/// </summary>
[DataContract]
public class MCCoreOption
    {
    /// <summary>
    /// Gets or sets whether the auto-connect toast has been shown.
    /// </summary>
    [DataMember]
    public bool bShownAutoConnectToast { get; set; } = false;

    /// <summary>
    /// Gets or sets whether the second auto-connect toast has been shown.
    /// </summary>
    [DataMember]
    public bool bShownSecondAutoConnectToast { get; set; } = false;

    /// <summary>
    /// Both flags start false.
    /// </summary>
    public MCCoreOption()
        {
        }

        /// <summary>
        /// for json serialization
        /// </summary>
        /// <param name="bShown"></param>
        /// <param name="bSecondShown"></param>
        public MCCoreOption(bool bShown, bool bSecondShown)
        {
            bShownAutoConnectToast = bShown;
            bShownSecondAutoConnectToast = bSecondShown;

        }

        /// <summary>
        /// for Json deserialize
        /// </summary>
        /// <param name="data"></param>
        public MCCoreOption(string data)
        {
            // Malformed data or a null result is logged or ignored, leaving both flags false.
            try
            {
                // Deserializing yields a separate object, so its flags are copied into this one.
                MCCoreOption inst = JsonDataSerializer.Deserialize<MCCoreOption>(data);
                if (inst != null)
                {
                    bShownAutoConnectToast = inst.bShownAutoConnectToast;
                    bShownSecondAutoConnectToast = inst.bShownSecondAutoConnectToast;
                }
            }
            catch(Exception ex)
            {
                Logger.Info("ex = " + ex.Message);
            }
        }

    /// <summary>
    /// The output can be passed back to the string constructor to restore both flags.
    /// </summary>
    public string ToJson()
    {
        return JsonDataSerializer.Serialize(this);
    }

}
}

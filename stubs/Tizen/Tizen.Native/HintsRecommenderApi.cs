// Stand-in for the device's native hints library (libhints-recommender-api.so): prediction answers
// with the JSON that the device store holds under "hints/prediction/<asr>" (none: a null pointer),
// in unmanaged memory the caller frees with Marshal.FreeHGlobal; the model is not run.
using System;
using System.Runtime.InteropServices;

namespace Tizen.Native
{
    public static class HintsRecommenderApi
    {
        public static IntPtr prediction(string asr, string vocab_file, string model_file, string hints_file, string conf_file)
        {
            string key = "hints/prediction/" + asr;
            Log.Write("I", "HINTS", "prediction " + asr);
            if (!DeviceStore.Contains(key)) return IntPtr.Zero;
            return Marshal.StringToHGlobalAnsi(DeviceStore.GetString(key));
        }

        public static void releaseVoiceHint()
        {
            Log.Write("I", "HINTS", "release");
        }
    }
}

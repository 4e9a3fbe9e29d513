namespace com.quavilor.tv.CSBilling.Core
{
    /**
    * @brief CAPI Class provides the interface to call the C APIs.
    */
    public class CAPI
    {
      /**
       * @brief Sets an environment variable, overwriting an existing value
       * @param e the variable name
       * @param v the value
       * @return an integer value
       * @remarks An integer value of 0 is returned on success, otherwise a non-zero value is returned.
       */
        public static int  SetEnv(string e, string v)
        {
            BillingLogger.Info("SetEnv: " + e);
            // The overwrite flag replaces any existing value. The change applies to this process
            // and to children started after the call.
            return Interop.CAPI.setenv(e, v, true);
        }
    }            
}

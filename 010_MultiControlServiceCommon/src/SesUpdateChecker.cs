/*
 * Tracks update status for two packages in two ways: it listens for a named system event whose
 * bundle keys give the stage, and it checks for marker files on demand. The event handler passes
 * only Start, Complete and Fail to the caller's action, while Install and unrecognised bundles are
 * recorded but not passed on. IsSesUpdating does not depend on the event state and looks only at
 * the file system.
 */
using Tizen.Applications;
using Tizen.Applications.EventManager;
using Log = MultiControlService.Common.Logger;

namespace MultiControlService.Common
{
    public enum SesUpdateStatus
    {
        None,
        Start,
        Install,
        Complete,
        Fail
    }

    internal class SesUpdateChecker
    {
        /// <summary>
        /// Prefix of the marker file paths; the package name is appended right after the trailing
        /// dot to form each full path.
        /// </summary>
        readonly string sesUpdating = "/home/owner/apps_rw/com.quavilor.tizen.quavilor-service-manager/shared/data/ses_updating.";
        readonly string pkgMcfAgent = "com.quavilor.tizen.mcf-agent";
        readonly string pkgQuavilorCloud = "com.quavilor.tizen.quavilor-cloud";

        readonly System.Action<SesUpdateStatus> changeNotify;
        readonly EventReceiver receiver;

        /// <summary>
        /// Holds the last stage seen and is reset to None after Complete or Fail is passed on.
        /// </summary>
        SesUpdateStatus currentSesUpdateStatus = SesUpdateStatus.None;

        public SesUpdateChecker(System.Action<SesUpdateStatus> updateStatusChange)
        {
            Log.Info("");
            try
            {
                receiver = new EventReceiver("event.com.quavilor.tizen.quavilor-service-manager.update_status");
                receiver.Received += Receiver_Received;
            }
            catch (System.Exception e)
            {
                Log.Error("unexpected error :" + e.Message + " " + e.StackTrace);
            }
            // Assigned even when creating the receiver failed; in that case no events arrive and
            // only IsSesUpdating gives useful results.
            changeNotify = updateStatusChange;
        }

        /// <summary>
        /// Detaches the handler when the object is collected; if the receiver was never created,
        /// the access throws and the exception is caught and logged.
        /// </summary>
        ~SesUpdateChecker()
        {
            Log.Info("");
            try
            {
                receiver.Received -= Receiver_Received;
            }
            catch (System.Exception e)
            {
                Log.Error("unexpected error :" + e.Message + " " + e.StackTrace);
            }

        }

        private void Receiver_Received(object sender, EventManagerEventArgs e)
        {
            if (e == null || e.Name == null)
            {
                Log.Error("e null");
                return;
            }
            currentSesUpdateStatus = GetSesUpdateStatus(e.Data);
            Log.Info("==== [" + currentSesUpdateStatus.ToString() + "] ====");

            if (currentSesUpdateStatus == SesUpdateStatus.Start)
                changeNotify(Common.SesUpdateStatus.Start);

            // Complete and Fail end a cycle: the caller is told which one occurred, then the state
            // returns to None.
            if (currentSesUpdateStatus == SesUpdateStatus.Complete || currentSesUpdateStatus == Common.SesUpdateStatus.Fail)
            {
                changeNotify(currentSesUpdateStatus);
                currentSesUpdateStatus = SesUpdateStatus.None;
            }
        }

        /// <summary>
        /// Returns true if either package's marker exists; for example, when only the cloud
        /// package's marker exists, the first check fails and the second returns true.
        /// </summary>
        public bool IsSesUpdating()
        {
            string checkPkg = sesUpdating + pkgMcfAgent;
            if (IsSesUpdatingPkg(checkPkg) == true)
                return true;

            checkPkg = sesUpdating + pkgQuavilorCloud;
            if (IsSesUpdatingPkg(checkPkg) == true)
                return true;

            return false;
        }

        private bool IsSesUpdatingPkg(string checkPkg)
        {
            try
            {
                Log.Info("check : " + checkPkg);
                // Only the presence of the file matters; its contents are not read.
                bool IsExist = System.IO.File.Exists(checkPkg) ? true : false;
                if (IsExist == true)
                {
                    Log.Info("EXIST!!!!!!");
                }
                else
                {
                    Log.Info("NOTHTING!!!!!!");
                }
                return IsExist;
            }
            catch (System.Exception e)
            {
                Log.Error(e.Message + " " + e.StackTrace);
                return false;
            }
        }

        private SesUpdateStatus GetSesUpdateStatus(Bundle bundle)
        {
            // Keys are tested in this order, so a bundle carrying both Start and Complete counts
            // as Start.
            if (bundle.Contains("Start"))
                return SesUpdateStatus.Start;
            else if (bundle.Contains("Install"))
                return SesUpdateStatus.Install;
            else if (bundle.Contains("Complete"))
                return SesUpdateStatus.Complete;
            else if (bundle.Contains("Fail"))
                return SesUpdateStatus.Fail;
            else
                return SesUpdateStatus.None;
        }
    }
}

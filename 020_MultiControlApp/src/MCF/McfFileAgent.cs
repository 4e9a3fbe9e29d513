using Quavilor.Tizen.Mcf;
using System;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Util;
using System.Text;
using System.IO;

namespace MultiControlApp.MCF
{
    /// <summary>
    /// Represents McfFileAgent class
    /// </summary>
    internal sealed class McfFileAgent
    {
        /// <summary>
        /// Creates instance with the shared McfAgentStatic.
        /// </summary>
        /// <param name="agentStatic">The McfAgentStatic</param>
        public McfFileAgent(McfAgentStatic agentStatic)
        {
            this.agentStatic = agentStatic;
            // Cancellations reported by FileStatusUpdate come back to OnMcfFileCanceled, so the
            // stored offer is also cancelled in the session.
            fileStatusUpdate = new FileStatusUpdate(OnMcfFileCanceled);
        }

        private Quavilor.Tizen.Mcf.File filePointer = null ;
        private McfAgentStatic agentStatic;
        private readonly FileStatusUpdate fileStatusUpdate;

        /// <summary>
        /// It handles the event when new MCF File Info is received.
        /// </summary>
        /// <param name="sender">object sender.</param>
        /// <param name="e">FileInfoReceivedEventArgs e.</param>
        public void OnMcfFileInfoReceived(object sender, FileInfoReceivedEventArgs e)
        {
            try
            {
                Logger.Start("START");
                var rawFileInfo = Encoding.UTF8.GetString(e.File.Info);
                var file = e.File.Clone();
                // Only the latest offer is kept, and a newer offer replaces it. The clone is what
                // a later cancel refers to.
                filePointer = file;

                // Returns if the application is not available.
                if (!fileStatusUpdate.IsAppAvailable(rawFileInfo))
                {
                    // Returning here sends no reply for this offer.
                    return;
                }

                string result = fileStatusUpdate.McfFileInfoReceived(e, rawFileInfo, file);
                // Replies to the received File Info MCF session.
                if (!string.IsNullOrEmpty(result))
                {
                    agentStatic.McfSession?.ResponseReceiveFile(file, FileConfirm.No, result);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Destroys the file transfer popup.
        /// </summary>
        public void DestroyFileTransferPopup()
        {
            try
            {
                Logger.Start("START");
                fileStatusUpdate.DestroyFileTransferPopUp();
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// It handles the event when cancelation for MCF File Info Request is received.
        /// </summary>
        public void OnMcfFileCanceled()
        {
            try
            {
                Logger.Start("START");
                // The status is updated with the stored file before the session cancels it and
                // before the reference is cleared below.
                fileStatusUpdate.McfFileInfoCanceled(filePointer);
                agentStatic.McfSession?.CancelFile(filePointer);
                // Clearing the reference and the popup flag lets the next offer start fresh.
                filePointer = null;
                fileStatusUpdate.iscancelpopupshown = false;
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }
    }
}

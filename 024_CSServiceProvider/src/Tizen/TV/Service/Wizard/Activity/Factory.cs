/*
 * Registers one wizard activity with the version manager. GetWizardActivity passes the activity's
 * id, documentation text, version and allocation delegate to AddCSSPActivity, which wraps the
 * delegate and version in a WizardActivityAgent before adding it.
 */
using Com.Quavilor.TV.Wizard.Activity.WizardActivityCSSP;
using CSServiceProvider.Common;
using Tizen.TV.Service.Wizard.Activity;

namespace Tizen.TV.Service.Wizard.Activity
{
    public sealed class Factory : IWizardActivityFactory
    {
        public bool GetWizardActivity(ref WizardActivityVersionManager wvm)
        {
            SPLog.Info("Add CSSPActivity");
            AddCSSPActivity(ref wvm, SPActivity.ACTIVITY_ID, SPActivity.DOXYGEN, SPActivity.VERSION, SPActivity.Alloc);
            return true;
        }

        private void AddCSSPActivity(ref WizardActivityVersionManager wvm, string activityID, string doxygen, int version, DelegateFork function)
        {
            // A failed Add is only logged. The pass message is logged anyway, and
            // GetWizardActivity still returns true.
            if (!wvm.Add(activityID, new WizardActivityAgent(function, version), doxygen))
            {
                SPLog.Err("Add " + activityID + " failed");
            }
            SPLog.Err($"Add :{activityID}, version :{version} Pass");
        }
    }

}

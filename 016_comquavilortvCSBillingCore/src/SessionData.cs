/*
 * Holds session state in one shared instance; the management-page origin view ID is write-once
 * until ResetInitOrgFromViewIDInManagementPage clears it.
 */
using System;

namespace com.quavilor.tv.CSBilling.Core
{
    public sealed class SessionData
    {
        private string initOrgFromViewIDInManagementPage = "";
        private static readonly SessionData instance = new SessionData();

        private SessionData() { }

        public static SessionData Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Assignments are ignored while a non-empty value is stored; assigning "" leaves it unset,
        /// and assigning null blocks later assignments until reset.
        /// </summary>
        public String InitOrgFromViewIDInManagementPage
        {
            set
            {
                if (initOrgFromViewIDInManagementPage == "")
                {
                    initOrgFromViewIDInManagementPage = value;
                }
            }
            get
            {
                return this.initOrgFromViewIDInManagementPage;
            }
        }

        public void ResetInitOrgFromViewIDInManagementPage()
        {
            BillingLogger.Start();
            initOrgFromViewIDInManagementPage = "";
        }
    }
}

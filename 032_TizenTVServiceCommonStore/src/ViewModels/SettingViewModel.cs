using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The data of the settings page: the downloaded apps, the copyright notice and the EU user
    /// count, the last two from the store server.
    /// </summary>
    public class SettingViewModel
    {
        public List<object> DataList => MyAppsCollection.Instance.GetDataList();

        private bool listening = false;

        public void FetchCopyRightData()
        {
            ServerAPI.GetInstance().GetCopyRightData();
        }

        /// <summary>The user count is kept in local storage when it arrives (EUUserCountData).</summary>
        public void FetchEUUserCountData()
        {
            if (!listening)
            {
                EventMediator.On("EVENT_EU_USERCOUNT_DATA_READY", CommonOperation.OnParseUserCountData);
                listening = true;
            }
            ServerAPI.GetInstance().GetEUUserCountData();
        }
    }
}

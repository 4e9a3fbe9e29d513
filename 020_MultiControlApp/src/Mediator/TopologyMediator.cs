/*
 * Singleton that stores the latest device topology and tells subscribers who changed it.
 * UpdateTopology rebuilds the stored list from the given list's JSON and then raises
 * TopologyChangedEvent with the actor's name.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
namespace MultiControlApp.Mediator
{
    // c# 패턴 mediator

    class TopologyMediator
    {
        public DeviceInformationList TheLatestTopology { get; set; }

        public event TopologyChangeEvent TopologyChangedEvent;

        private static TopologyMediator _instance;

        public static TopologyMediator Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new TopologyMediator();
                return _instance;
            }
        }

        private TopologyMediator()
        {
            // The constructor's own logging handler keeps the event non-null, so UpdateTopology
            // can raise it without a null check.
            TopologyChangedEvent += TopologyMediator_TopologyChangedEvent;
        }

        private void TopologyMediator_TopologyChangedEvent(string from)
        {
            Logger.Info("dummy, from : " + from);
        }

        public void UpdateTopology(string actor, DeviceInformationList deviceInformationList)
        {
            TheLatestTopology = new DeviceInformationList(deviceInformationList.ToJson());
            // 등록된 이벤트함수들 호출 
            TopologyChangedEvent(actor);
        }

        public void Store()
        {

        }

        public void Remove()
        {

        }
    }
}

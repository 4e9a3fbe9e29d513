using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Base of the Apps tab models handed to the UI: a class id, an instance id and the JSON the
    /// UI receives.
    /// </summary>
    public abstract class ATBaseModel
    {
        public string ClassID { get; set; }

        public abstract string InstanceID { get; set; }

        public string ComponentID => Component.ComponentID(ClassID, InstanceID);

        public abstract string getUIJson();
    }
}

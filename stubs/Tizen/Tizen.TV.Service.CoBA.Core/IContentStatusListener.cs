// Stand-in for the CoBA core's listener of an instance id's content in the preview store.
namespace Tizen.TV.Service.CoBA.Core
{
    public interface IContentStatusListener
    {
        void OnUpdate(string id);
    }
}

// Stand-in for the TV service API: a source control reads the current source of a profile from the
// device store's "tvservice/<profile>/source" (a source number).
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        public ISourceControl CreateSourceControl(Profile profile, int id = 0) => new SourceControl(profile);

        private sealed class SourceControl : ISourceControl
        {
            private readonly Profile profile;

            public SourceControl(Profile profile)
            {
                this.profile = profile;
            }

            public int GetCurrentSourceInfo(ref Source source)
            {
                source = (Source)DeviceStore.GetInt("tvservice/" + profile + "/source");
                return 0;
            }

            public void Dispose()
            {
            }
        }
    }
}

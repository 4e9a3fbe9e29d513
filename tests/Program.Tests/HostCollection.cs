using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Tests that run a program's Application class in this process share the stand-in host's one
    /// main loop and device store, so they run one at a time in this collection.
    /// </summary>
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }
}

namespace Program.Tests
{
    /// <summary>Tests that start MultiControlApp (020), which empties its shared folders at each start, run one at a time.</summary>
    [CollectionDefinition("MultiControlShare", DisableParallelization = true)]
    public class MultiControlShareCollection : ICollectionFixture<TvDevice>
    {
    }

    /// <summary>The device set-up of a collection whose runs need the folders a TV has (a run may start on an empty
    /// device): made once, before its first test.</summary>
    public sealed class TvDevice
    {
        public TvDevice()
        {
            System.IO.Directory.CreateDirectory("/opt/usr/home/owner/share");
        }
    }
}

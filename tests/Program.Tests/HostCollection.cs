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
    public class MultiControlShareCollection
    {
    }
}

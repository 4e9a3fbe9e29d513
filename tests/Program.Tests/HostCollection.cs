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

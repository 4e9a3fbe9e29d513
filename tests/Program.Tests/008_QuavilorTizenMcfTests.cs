using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Quavilor.Tizen.Mcf;
using Tizen.Applications;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Mcf binding's rules, driven through its public classes on the stand-in host's main loop:
    /// two services of this process, each with a session, stand for two devices.
    /// </summary>
    [Collection("Host")]
    public class QuavilorTizenMcfTests
    {
        private sealed class LoopHost : CoreApplication
        {
            private readonly Func<Task> flow;
            public Task Flow;
            public LoopHost(Func<Task> flow) { this.flow = flow; }
            protected override void OnCreate() { Flow = flow(); }
        }

        /// <summary>Runs the flow on the main loop until nothing is left to do; rethrows what it threw.</summary>
        private static void OnLoop(Func<Task> flow)
        {
            MainLoop.Input = new StringReader("");
            var host = new LoopHost(flow);
            try { host.Run(new string[0]); } finally { MainLoop.Input = null; }
            Assert.True(host.Flow.IsCompleted, "the flow waits for a callback that never came");
            host.Flow.GetAwaiter().GetResult();
        }

        /// <summary>Two registered services and their open sessions; b advertises its context and a finds it.</summary>
        private sealed class Pair : IDisposable
        {
            public Service A = new Service(ServiceType.MultiControl), B = new Service(ServiceType.MultiControl);
            public Session SA = new Session(), SB = new Session();
            public string AddressB;

            public async Task Start()
            {
                await A.Register();
                await B.Register();
                byte[] context = Guid.NewGuid().ToByteArray();
                var found = new TaskCompletionSource<string>();
                A.DeviceFound += (s, e) =>
                {
                    if (context.SequenceEqual(e.Device.GetContext((int)ServiceType.MultiControl, (int)ContextType.MultiControl) ?? new byte[0])) found.TrySetResult(e.Device.Address);
                };
                A.StartDiscovery();
                B.AddPersistentContext(ContextType.MultiControl, context, context.Length);
                AddressB = await found.Task;
                SA.Open(A);
                SB.Open(B);
            }

            public Task<PeerStatusChangedEventArgs> Request()
            {
                var status = new TaskCompletionSource<PeerStatusChangedEventArgs>();
                SA.PeerStatusChanged += (s, e) => { if (e.PeerStatus != PeerStatus.Connecting) status.TrySetResult(e); };
                SA.RequestConnection(AddressB, new SessionPolicy { NetworkType = NetworkType.Wifi });
                return status.Task;
            }

            public void Dispose()
            {
                A.Dispose();
                B.Dispose();
            }
        }

        [Fact]
        public void AnAppSpecificDenyReachesTheRequesterAndOtherCodesAreRefused()
        {
            // Only test of the deny codes' range and the requester's app-specific reason: no 020 test has a connection denied with 203.
            OnLoop(async () =>
            {
                using var pair = new Pair();
                await pair.Start();
                pair.SB.ConnectionRequestReceived += (s, e) =>
                {
                    Assert.Throws<ArgumentException>(() => pair.SB.ResponseConnection(e.PeerMac, 199, e.Policy));
                    pair.SB.ResponseConnection(e.PeerMac, 203, e.Policy);
                };

                var refused = await pair.Request();

                Assert.Equal(PeerStatus.Disconnected, refused.PeerStatus);
                Assert.Equal(FailReason.PeerReject, pair.SA.Reason);
                Assert.Equal(203, pair.SA.AppSpecificFailReason);
            });
        }

        [Fact]
        public void ADisposedSessionLeavesItsServiceFreeToOpenAnother()
        {
            OnLoop(async () =>
            {
                using var pair = new Pair();
                await pair.Start();
                pair.SA.Dispose();

                var again = new Session();
                again.Open(pair.A);
                again.Close();
            });
        }
    }
}

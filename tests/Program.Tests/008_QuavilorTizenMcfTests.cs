using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Quavilor.Tizen.Mcf;
using Tizen;
using Tizen.Applications;
using Xunit;
using File = Quavilor.Tizen.Mcf.File;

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
        private static void OnLoop(Func<Task> flow, string input = "")
        {
            MainLoop.Input = new StringReader(input);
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
        public void InitializeFailsWhileTheFrameworkIsDownAndLaterAnswersSuccessOnTheLoop()
        {
            McfErrorCode status = McfErrorCode.InternalError;
            EventHandler<ConnectionStatusEventArgs> handler = (s, e) => status = e.Status;
            McfManager.ConnectionStatusChanged += handler;
            try
            {
                OnLoop(async () =>
                {
                    DeviceStore.Set("mcf/up_after", "5");
                    var e = Assert.Throws<InvalidOperationException>(() => McfManager.Initialize());
                    Assert.Equal("IOError", e.Message);
                    var retried = new TaskCompletionSource<bool>();
                    MainLoop.AddTimer(5000, () =>
                    {
                        McfManager.Initialize();
                        Assert.Equal(McfErrorCode.InternalError, status);
                        retried.SetResult(true);
                    });
                    await retried.Task;
                }, "wait 5\n");
                Assert.Equal(McfErrorCode.Success, status);
                McfManager.Deinitialize();
            }
            finally
            {
                McfManager.ConnectionStatusChanged -= handler;
            }
        }

        [Fact]
        public void TwoSessionsExchangeAMessage()
        {
            OnLoop(async () =>
            {
                using var pair = new Pair();
                await pair.Start();
                Assert.Equal(ServiceState.Ready, pair.A.State);
                string requester = null;
                pair.SB.ConnectionRequestReceived += (s, e) =>
                {
                    requester = e.PeerMac;
                    pair.SB.ResponseConnection(e.PeerMac, ConfirmType.Accept, e.Policy);
                };
                var received = new TaskCompletionSource<MessageReceivedEventArgs>();
                pair.SB.MessageReceived += (s, e) => received.TrySetResult(e);

                var connected = await pair.Request();
                Assert.Equal(PeerStatus.Connected, connected.PeerStatus);
                await pair.SA.SendMessage(pair.AddressB, new SessionMessage(Encoding.UTF8.GetBytes("{\"MSG\":\"HELLO\"}")) { MessageType = MessageType.DATA, TrafficType = TrafficType.SECURED });
                var message = await received.Task;

                Assert.Equal(requester, message.PeerMac);
                Assert.NotEqual(pair.AddressB, requester);
                Assert.Equal("{\"MSG\":\"HELLO\"}", Encoding.UTF8.GetString(message.Message));
                Assert.Equal(WiFiType.Infra, pair.SA.ConnectedWifiType);
            });
        }

        [Fact]
        public void AnAppSpecificDenyReachesTheRequesterAndOtherCodesAreRefused()
        {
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
        public void AFileOfferIsReceivedAtThePathTheReceiverGives()
        {
            string source = Path.GetTempFileName(), target = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "/photo.jpg");
            System.IO.File.WriteAllText(source, "picture");
            try
            {
                OnLoop(async () =>
                {
                    using var pair = new Pair();
                    await pair.Start();
                    pair.SB.ConnectionRequestReceived += (s, e) => pair.SB.ResponseConnection(e.PeerMac, ConfirmType.Accept, e.Policy);
                    var downloaded = new TaskCompletionSource<FileStatusUpdatedEventArgs>();
                    pair.SB.FileInfoReceived += (s, e) =>
                    {
                        var file = e.File.Clone();
                        file.FileStatusUpdated += (o, u) => { if (u.Status == FileStatus.Downloaded) downloaded.TrySetResult(u); };
                        pair.SB.ResponseReceiveFile(file, FileConfirm.No, target);
                    };
                    await pair.Request();

                    pair.SA.SendFile(pair.AddressB, new File(pair.SA, source, Encoding.UTF8.GetBytes("{\"name\":\"photo\",\"mime\":\"image/jpeg\"}")));
                    var done = await downloaded.Task;

                    Assert.Equal("{\"name\":\"photo\",\"mime\":\"image/jpeg\"}", Encoding.UTF8.GetString(done.File.Info));
                    Assert.Equal(7, done.File.Size);
                });
                Assert.Equal("picture", System.IO.File.ReadAllText(target));
            }
            finally
            {
                System.IO.File.Delete(source);
                if (System.IO.File.Exists(target)) Directory.Delete(Path.GetDirectoryName(target), true);
            }
        }
    }
}

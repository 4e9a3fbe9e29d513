using System;
using System.IO;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.ViewDB;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 005: the view database keeps the entity tree in step with its DB rows and tells the view of
    /// each change; the view's events for a row reach its entity. Driven in this process on the
    /// stand-in host.
    /// </summary>
    [Collection("Host")]
    public class ViewDBTests
    {
        private sealed class Host : ServiceApplication
        {
            private readonly Action created;

            public Host(Action created)
            {
                this.created = created;
            }

            protected override void OnCreate()
            {
                base.OnCreate();
                created();
            }
        }

        private sealed class RecordingEntity : Entity
        {
            public Element Selected;

            public override void OnSelected(Element element)
            {
                Selected = element;
            }
        }

        private static string Run(string input, Action created)
        {
            var error = new StringWriter();
            TextWriter oldErr = Console.Error;
            Console.SetError(TextWriter.Synchronized(error));
            MainLoop.Input = new StringReader(input);
            try
            {
                new Host(created).Run(new string[0]);
            }
            finally
            {
                Console.SetError(oldErr);
                MainLoop.Input = null;
            }
            return error.ToString();
        }

        [Fact]
        public void AddedItemsAreWrittenAndTheViewIsToldOfTheChange()
        {
            string err = Run("wait 1\nwait 1\nwait 1\n", () =>
            {
                var db = Singleton<ImplViewDB>.GetInstance();
                object root = db.AddItem(null, new Entity { ID = "root" });
                db.AddItem(root, new Entity { ID = "tile" });
            });
            Assert.Contains("[END] DB Entity(1:root) is created", err);
            Assert.Contains("[END] DB Entity(2:tile) is created: Parent(1:root-1)", err);
            Assert.Contains("I/EVENT: publish event.Program.Tests.BPEvent {UID=1, DBBPITYPE=10, CHILDLIST=(", err);
        }

        [Fact]
        public void ASelectionFromTheViewReachesTheEntityOfTheRow()
        {
            var entity = new RecordingEntity { ID = "sel", Elements = new[] { new Element { ElementID = "e0" }, new Element { ElementID = "e1" } } };
            Singleton<EntityCache>.GetInstance().AddEntity(42, entity);
            using (var bundle = new Bundle())
            {
                bundle.AddItem(CommonKey.KEY_FIRST_PARAM, "42");
                bundle.AddItem("RemoteType", "1");
                bundle.AddItem(CommonKey.KEY_THIRD_PARAM, "1");
                new IPCService().Invoke("OnSelected", bundle);
            }
            Assert.Equal("e1", entity.Selected?.ElementID);
        }
    }
}

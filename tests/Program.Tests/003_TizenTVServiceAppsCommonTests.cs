using Tizen;
using Tizen.TV.Service.AppsCommon;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003: the Apps tab's age lock: in Brazil an app is locked when its age rating reaches the
    /// limit set on the TV. Driven in this process on the stand-in host's device store.
    /// </summary>
    [Collection("Host")]
    public class AppsCommonTests
    {
        [Fact]
        public void AgeLock_InBrazil_LocksAppsRatedAtOrAboveTheLimit()
        {
            DeviceStore.Load();
            DeviceStore.Set(AppsCommonDefine.DB_COMSS_COUNTRYCODE, "BR");
            DeviceStore.Set(AppsCommonDefine.DB_AGE_LOCK, "16");

            Assert.True(BrazilLockManager.Instance.IsNeedAgeLock("18"));
            Assert.True(BrazilLockManager.Instance.IsNeedAgeLock("16"));
            Assert.False(BrazilLockManager.Instance.IsNeedAgeLock("14"));
            Assert.False(BrazilLockManager.Instance.IsNeedAgeLock("0"));
        }

        [Fact]
        public void AgeLock_OffOrOutsideBrazil_LocksNothing()
        {
            DeviceStore.Load();
            DeviceStore.Set(AppsCommonDefine.DB_COMSS_COUNTRYCODE, "BR");
            DeviceStore.Set(AppsCommonDefine.DB_AGE_LOCK, "OFF");
            Assert.False(BrazilLockManager.Instance.IsNeedAgeLock("18"));

            DeviceStore.Set(AppsCommonDefine.DB_COMSS_COUNTRYCODE, "DE");
            DeviceStore.Set(AppsCommonDefine.DB_AGE_LOCK, "16");
            Assert.False(BrazilLockManager.Instance.IsNeedAgeLock("18"));
        }
    }
}

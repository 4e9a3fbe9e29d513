// Stand-in for the TV service's API interfaces: navigation, service data and source control.
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public interface IServiceNavigation : IDisposable
    {
        int GetCurrentServiceInfo(CriteriaHelper criteria, ServiceData data);
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> list);
        int GetTvMode(TvMode tvMode);
        int SetTvMode(TvMode tvMode, string appId);
        int SetTvMode(TvMode tvMode, ulong serviceId, string appId);
    }

    public interface IRatingUtil : IDisposable
    {
        int FlagTempUnblockedZiggoChildLock(ref bool unblocked);
    }

    public interface IServiceDataUtility : IDisposable
    {
        bool GetServiceName(ulong serviceId, ref string name, bool displayName);
    }

    public interface ISourceControl : IDisposable
    {
        int GetCurrentSourceInfo(ref Source source);
        int SetSource(Source source, string option);
        int SetSource(Source source, ulong serviceId, string option);
        int GetSourceState(ref SourceState state);
        int SetPreviewSource(Source source, string option);
        int SetPreviewSource(Source source, ulong serviceId, string option);
    }

    public interface IAVControl : IDisposable
    {
        int GetResolution(ref Resolution resolution, ResolutionInformation information);
        int GetAVStatus(ref AVStatus status);
        int GetRatingLockState(ref bool locked);
        int GetATSC3ServiceCertWatchStatus(ref bool watchInvalidCert);
    }
}

// Stand-in for the SAF web-app database sync states.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public enum WASDBSyncState
    {
        DB_SYNC_NONE,
        DB_SYNC_ONGOING,
        DB_SYNC_COMPLETE,
        WASDBNotVerifiedTVSync,
        None = DB_SYNC_NONE,
        Complete = DB_SYNC_COMPLETE,
        COMPLETE = DB_SYNC_COMPLETE,
        MAX,
    }
}

// Stand-in for the SAF parse results of a data collection.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public enum eParseResultType
    {
        TYPE_SUCCESS,
        TYPE_PART_SUCCESS,
        TYPE_FAIL_NO_RESULTS,
        TYPE_FAIL_SERVER_ERROR,
        TYPE_FAIL_VDCURL_ERROR,
        TYPE_RECOVERABLE_SERVER_ERROR,
    }
}

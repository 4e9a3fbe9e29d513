// Stand-in for the content service's agent handle passed to a list callback.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public struct AgentHandle
    {
    }
}

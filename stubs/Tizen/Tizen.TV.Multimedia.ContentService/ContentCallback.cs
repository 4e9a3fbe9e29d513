// Stand-in for the content service's list callback.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public delegate bool ContentCallback(IntPtr pUserData, AgentHandle agent, EventType eventType, int nHandle, string szData);
}

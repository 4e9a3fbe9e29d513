// Stand-in for the platform's launch request exceptions.
using System;

namespace Tizen.Applications.Exceptions
{
    public class LaunchRejectedException : InvalidOperationException
    {
        public LaunchRejectedException(string message) : base(message)
        {
        }
    }

    public class LaunchFailedException : InvalidOperationException
    {
        public LaunchFailedException(string message) : base(message)
        {
        }
    }

    public class PermissionDeniedException : UnauthorizedAccessException
    {
        public PermissionDeniedException(string message) : base(message)
        {
        }
    }
}

// Stand-in for the SAF UI task scheduler: tasks run on the main loop.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class UITaskSchedulerService
    {
        public static UITaskSchedulerService Instance { get; } = new UITaskSchedulerService();

        public global::System.Threading.Tasks.TaskScheduler GetUITaskScheduler()
        {
            return global::System.Threading.SynchronizationContext.Current != null
                ? global::System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext()
                : global::System.Threading.Tasks.TaskScheduler.Default;
        }
    }
}

/*
 * Declares an ILogSender implementation whose only member is an empty constructor.
 */
using MultiControlApp.Common;

namespace MultiControlApp.DataAnalytics
{
 public sealed class SALogSender : ILogSender
 {
        public SALogSender()
        {
        }
    }
}

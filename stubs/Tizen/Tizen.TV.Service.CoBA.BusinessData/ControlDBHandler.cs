// Stand-in for the CoBA business data's transaction scope over the view database.
using System;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    public class ControlDBHandler : IDisposable
    {
        public enum Result
        {
            RSLT_OK,
            RSLT_FAIL,
            SUCCESS,
        }

        public Result TransactionStatus { get; private set; } = Result.RSLT_FAIL;

        public void UpdateTransactionStatus(Result result)
        {
            TransactionStatus = result;
        }

        public void Dispose()
        {
        }
    }
}

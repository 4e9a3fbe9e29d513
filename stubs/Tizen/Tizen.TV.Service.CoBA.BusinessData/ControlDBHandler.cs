// Stand-in for the CoBA business data's transaction scope over the view database (the file at CCDB.PATH
// when it is made): the outermost scope begins a transaction, and its end commits it when the status is
// RSLT_OK or SUCCESS, else rolls it back; one thread's scope at a time.
using System;
using System.Threading;
using SQLite;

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

        private readonly SQLiteConnection connection;
        private readonly bool outermost;
        private bool disposed;

        public Result TransactionStatus { get; private set; } = Result.RSLT_FAIL;

        public ControlDBHandler()
        {
            connection = SQLiteBusinessDB.Connection(Common.CCDB.PATH);
            Monitor.Enter(connection);
            outermost = !connection.IsInTransaction;
            if (outermost) connection.BeginTransaction();
        }

        public void UpdateTransactionStatus(Result result)
        {
            TransactionStatus = result;
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            try
            {
                if (outermost && connection.IsInTransaction)
                {
                    if (TransactionStatus == Result.RSLT_FAIL) connection.Rollback();
                    else connection.Commit();
                }
            }
            finally
            {
                Monitor.Exit(connection);
            }
        }
    }
}

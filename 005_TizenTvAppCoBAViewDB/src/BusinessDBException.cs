/*
 * Sorts SQLite failures into groups and reacts to each group: codes that call for rebuilding the
 * database, a full disk that disables DB use, a missing table, and transient codes worth another
 * try. The static checks take a result code (and message), so they work on any SQLite exception.
 * The instance wrappers apply the same checks to this exception's own Result. RetryDBException
 * rethrows as this type once attempts run out or the code is fatal, and RetrySleep pauses 500 ms
 * between tries. HandleDBException then picks one path in fixed order: reset, disable, missing
 * table, otherwise reset.
 */
using System;
using System.IO;
using System.Threading;
using SQLite;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using SQLEx = SQLite.SQLiteException;
using SQLite3Result = SQLite.SQLite3.Result;
namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class BusinessDBException : SQLiteException
    {
        /// <summary>
        /// Protected, so outside code builds instances through New; the result code and message
        /// pass straight to the SQLite exception base.
        /// </summary>
        protected BusinessDBException(SQLite3Result r, string message) : base(r, message)
        {
        }

        public static BusinessDBException New(SQLite3Result r, string message)
        {
            return new BusinessDBException(r, message);
        }

        /// <summary>
        /// DB를 재생성 여부 확인
        /// </summary>
        /// <param name="exceptionType">DB Exception Type</param>
        /// <returns>true: DB를 재생성, false: DB 사용 가능</returns>
        public static bool IsDBResetException(SQLite3Result exceptionType)
        {
            bool exceptionReturn = false;

            // Corrupt, schema-changed, mismatch, large-file and not-a-database results count as
            // reset cases; any other code, Full included, returns false.
            switch (exceptionType)
            {
                case SQLite3Result.Corrupt: // 11
                case SQLite3Result.SchemaChngd: // 17
                case SQLite3Result.Mismatch: // 20
                case SQLite3Result.NotImplementedLFS: // 22
                case SQLite3Result.NonDBFile: // 26
                    exceptionReturn = true;
                    break;
                default:
                    break;
            }

            return exceptionReturn;
        }

        public bool IsDBResetException()
        {
            return IsDBResetException(Result);
        }

        private void DBReset()
        {
            try
            {
                // The ready file, the database at CCDB.PATH and its rollback journal are removed
                // in turn; File.Delete does not throw for a file that is already absent, so a
                // partly deleted set can still be finished.
                var journalFile = DB.PATH_SHARED_TRUSTED + "/" + "sqlite.db-journal";
                FSLogger.ErrorC("[BusinessDB Exception] Delete DB Files: %s1, %s2", s1: CCDB.PATH, s2: journalFile);

                CommonUtil.DeleteDBReadyFile(); // ready 파일 삭제

                File.Delete(CCDB.PATH);
                File.Delete(journalFile); // sqlite.db-journal

                // ResetAndTerminate is retried while it returns false: counts 0 through 4 each
                // sleep 500 ms, so there are at most six calls and about 2.5 s of waiting before
                // the loop gives up.
                var count = 0;
                while (!Singleton<IPCProxy>.GetInstance().ResetAndTerminate())
                {
                    if (count < 5)
                    {
                        Thread.Sleep(500);
                        ++count;
                    }
                    else
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            finally
            {
                // Runs whether or not the steps above threw, so exit is requested after every
                // reset attempt; with no current application, both the name and the Exit call are
                // skipped.
                FSLogger.ErrorC("[BusinessDB Exception] %s1 process will be restarted", s1: Application.Current?.Name);
                Application.Current?.Exit();
            }
        }

        /// <summary>
        /// DB 사용 비활성화 여부 확인
        /// </summary>
        /// <param name="exceptionType">DB Exception Type</param>
        /// <returns>true: DB 사용 비활성화, false: DB 사용 가능</returns>
        public static bool IsDBDisableException(SQLite3Result exceptionType)
        {
            bool exceptionReturn = false;

            // Only a Full result disables DB use; every other code returns false.
            switch (exceptionType)
            {
                case SQLite3Result.Full: // 13
                    exceptionReturn = true;
                    break;
                default:
                    break;
            }

            return exceptionReturn;
        }

        public bool IsDBDisableException()
        {
            return IsDBDisableException(Result);
        }

        /// <summary>
        /// Table 생성 여부 확인
        /// </summary>
        /// <param name="exceptionType">DB Exception Type</param>
        /// <param name="Message">DB Exception Message</param>
        /// <returns>true: DB에 Table 생성, false: DB에 Table 유지</returns>
        public static bool IsInvalidTableException(SQLite3Result exceptionType, string Message)
        {
            bool exceptionReturn = false;

            switch (exceptionType)
            {
                // Only the generic Error code with a "no such table" message counts; other Error
                // messages, such as "no such column", return false here. On a match, the table's
                // current columns are logged first.
                case SQLite3Result.Error: // 1
                    if (Message.Contains("no such table"))
                    {
                        DisplayDBInfo(Message);
                        exceptionReturn = true;
                    }
                    break;
                default:
                    break;
            }

            return exceptionReturn;
        }

        public bool IsInvalidTableException()
        {
            return IsInvalidTableException(Result, Message);
        }

        public static void DisplayDBInfo(string message)
        {
            try
            {
                // Exceptions raised anywhere in this try block are caught and logged below rather
                // than passed to the caller.
                if (string.IsNullOrEmpty(message))
                {
                    FSLogger.ErrorC("[BusinessDB Exception] exception message is null");
                    return;
                }

                var tableName = GetTableName(message);
                if (string.IsNullOrEmpty(tableName))
                {
                    FSLogger.ErrorC("[BusinessDB Exception] TableName is null: %s1", s1: message);
                    return;
                }

                // Length is evaluated before Exists in this call and throws FileNotFoundException
                // for a missing file, which the general catch below then logs.
                var DBFileInfo = new FileInfo(CCDB.PATH);
                FSLogger.ErrorC("[BusinessDB Exception] TableName(%s1), DBFile Exist(%s2), Size(%d1): %s3", DBFileInfo.Length, s1: tableName,
                    s2: DBFileInfo.Exists ? "T" : "F", s3: DBFileInfo.FullName);

                global::System.Collections.Generic.List<SQLiteConnection.ColumnInfo> infoList;
                // A separate short-lived connection is opened only to read column metadata, and it
                // is disposed before the logging.
                using (var connection = new SQLiteConnection(CCDB.PATH))
                {
                    infoList = connection.GetTableInfo(tableName);
                }
                // GetTableInfo yields no rows when the table is absent from the file, so this
                // branch confirms the missing table.
                if (infoList == null || infoList.Count == 0)
                {
                    FSLogger.ErrorC("[BusinessDB Exception] No TableInfo: TableName(%s1), %s2", s1: tableName, s2: CCDB.PATH);
                }
                else
                {
                    FSLogger.ErrorC("[BusinessDB Exception] TableName(%s1), ColumnCount(%d1), %s2", infoList.Count, s1: tableName, s2: CCDB.PATH);
                    foreach (var info in infoList)
                    {
                        FSLogger.ErrorC("[BusinessDB Exception] [%s1, %d1] Column Name: %s2", infoList.Count, s1: tableName, s2: info.Name);
                    }
                }
            }
            catch (SQLEx e)
            {
                FSLogger.ErrorC("[BusinessDB Exception] %s1", s1: e.Message);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[BusinessDB Exception] %s1", s1: e.Message);
            }
        }

        // Message Examples:
        // [1] no such table: META
        // [1] no such table: SQLITE_MASTER_INFO
        // [1] no such column: ACTION_TYPE

        public static string GetTableName(string exceptionMessage)
        {
            if (string.IsNullOrEmpty(exceptionMessage))
                return null;

            // Takes the text after the last space, so "[1] no such table: META" gives "META". With
            // no space, LastIndexOf returns -1 and Substring(0) keeps the whole message.
            var idx = exceptionMessage.LastIndexOf(' ');
            var tableName = exceptionMessage.Substring(idx + 1);

            FSLogger.ErrorC("[BusinessDB Exception] Get TableName: %s1 => %s2 (%d1 / %d2)", idx, exceptionMessage.Length, s1: exceptionMessage, s2: tableName);

            return tableName.Trim();
        }

        private void CreateTable()
        {
            FSLogger.ErrorC("[BusinessDB Exception] Create Table: %s1", s1: CCDB.PATH);
        }

        /// <summary>
        /// DB 재처리 여부 확인
        /// </summary>
        /// <param name="exceptionType">DB Exception Type</param>
        /// <returns>true: 재처리, false: 재처리 하지 않음</returns>
        public static bool IsRetryException(SQLite3Result exceptionType)
        {
            bool exceptionReturn = false;

            switch (exceptionType)
            {
                // Error, Busy, Locked, IOError and the other listed codes allow another try; the
                // reset codes, Full, and success or row codes fall to default and return false.
                case SQLite3Result.Error: // 1
                case SQLite3Result.Internal: // 2
                case SQLite3Result.Perm: // 3
                case SQLite3Result.Abort: // 4
                case SQLite3Result.Busy: // 5
                case SQLite3Result.Locked: // 6
                case SQLite3Result.NoMem: // 7
                case SQLite3Result.ReadOnly: // 8
                case SQLite3Result.Interrupt: // 9
                case SQLite3Result.IOError: // 10
                case SQLite3Result.NotFound: // 12
                case SQLite3Result.CannotOpen: // 14
                case SQLite3Result.LockErr: // 15
                case SQLite3Result.Empty: // 16
                case SQLite3Result.TooBig: // 18
                case SQLite3Result.Constraint: // 19
                case SQLite3Result.Misuse: // 21
                case SQLite3Result.AccessDenied: // 23
                case SQLite3Result.Format: // 24
                case SQLite3Result.Range: // 25
                case SQLite3Result.Notice: // 27
                case SQLite3Result.Warning: // 28
                    exceptionReturn = true;
                    break;
                default:
                    break;
            }

            return exceptionReturn;
        }

        public bool IsRetryException()
        {
            return IsRetryException(Result);
        }

        public static bool IsRetryDone(in int count, in int totalCount)
        {
            // count is zero-based: with totalCount 3, attempts 0 and 1 return false and attempt 2
            // returns true, marking the last try.
            return count + 1 == totalCount;
        }

        public void HandleDBException(out bool dbDisableFlag)
        {
            FSLogger.ErrorC("[BusinessDB Exception] %s1(%d1): %s2", (int)Result, s1: FSLogger.GetEnumName(Result), s2: Message);

            // Busy or locked failures also get a full exception log; this does not change which
            // branch below runs.
            if (Result == SQLite3Result.Busy || Result == SQLite3Result.Locked || Message.Contains("database is locked"))
            {
                FSLogger.Exception(this);
            }

            // Defaults to disabled; only the missing-table branch clears it, so reset, disk-full
            // and unclassified codes all leave DB operations disabled.
            dbDisableFlag = true;

            // Order matters: an Error with "no such table" is also a retry code, and any code not
            // matched by the first three checks, Busy included, reaches the final reset and
            // requests process exit.
            if (IsDBResetException())
            {
                DBReset();
            }
            else if (IsDBDisableException())
            {
                FSLogger.ErrorC("[BusinessDB Exception] DB Operations will be disabled of %s1 process", s1: Application.Current?.Name);
            }
            else if (IsInvalidTableException())
            {
                dbDisableFlag = false;
                CreateTable();
            }
            else
            {
                DBReset(); // 최종 적인 처리.. Exit!
            }
        }

        public static void RetryDBException(in SQLEx dbex, in int count, in int totalCount)
        {
            FSLogger.ErrorC("[BusinessDB Exception][Retry(%d1 / %d2)] %s1(%d3): %s2", count + 1, totalCount, (int)dbex.Result,
                s1: FSLogger.GetEnumName(dbex.Result), s2: dbex.Message);

            // Throws on the last attempt, and at once for reset and disable codes; otherwise it
            // returns so another attempt can follow. The rethrow copies only Result and Message
            // into a new exception.
            if (IsRetryDone(count, totalCount) || IsDBResetException(dbex.Result) || IsDBDisableException(dbex.Result))
            {
                throw new BusinessDBException(dbex.Result, dbex.Message);
            }
            // No exception, retry with sleep in little more
        }

        public static bool RetrySleep(in bool dbExceptionFlag, in int count, in int totalCount)
        {
            // Sleeps a fixed 500 ms only when the flag is set, and returns the flag unchanged so
            // it can serve directly as a loop condition.
            if (dbExceptionFlag)
            {
                FSLogger.ErrorC("[BusinessDB Exception][Retry(%d1 / %d2)] Waiting...%d3 ms", count + 1, totalCount, 500);
                Thread.Sleep(500);
            }

            return dbExceptionFlag;
        }
    }
}

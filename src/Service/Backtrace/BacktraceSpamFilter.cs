/*
 * Treats a report as spam when one with the same message, or the same exception message and stack
 * trace, is cached with a timestamp less than spamInterval earlier, and keeps up to five recent
 * reports.
 */
using Backtrace.Unity.Model;

namespace Service.Backtrace
{
    // This class will check if a backtrace has already recieved that specific message.
    // Backtrace messages will be send if there is a timeframe bigger than Settings.spamInterval between them.
    public class BacktraceSpamFilter
    {
        private BacktraceSettings settings;

        /// <summary>
        /// Five fixed slots; empty slots are null, and slots that fall outside the interval are
        /// nulled during each check.
        /// </summary>
        private BacktraceData[] dataCache = new BacktraceData[5];

        public BacktraceSpamFilter(BacktraceSettings settings)
        {
            this.settings = settings;
        }

        public bool CheckForSpam(BacktraceData backtraceData)
        {
            // Reports with a positive Deduplication count are never treated as spam and are never
            // cached.
            if (backtraceData.Deduplication > 0)
            {
                return false;
            }

            for (int i = 0; i < dataCache.Length; i++)
            {
                if (dataCache[i] == null)
                {
                    continue;
                }

                // A match returns at once, leaving later slots unpruned and the new report
                // uncached.
                if (CheckInterval(backtraceData.Timestamp, dataCache[i].Timestamp))
                {
                    if (ReportIsIdentical(backtraceData, dataCache[i]))
                    {
                        return true;
                    }
                }
                else
                {
                    dataCache[i] = null;
                }
            }

            AddToCache(backtraceData);

            return false;
        }

        private bool ReportIsIdentical(BacktraceData backtraceData1, BacktraceData backtraceData2)
        {
            var exception1 = backtraceData1.Report.Exception;
            var exception2 = backtraceData2.Report.Exception;
            if (exception1 == null || exception2 == null)
            {
                // Unless both reports carry an exception, Report.Message alone decides.
                return backtraceData1.Report.Message == backtraceData2.Report.Message;
            }

            return exception1.Message == exception2.Message && exception1.StackTrace == exception2.StackTrace;
        }

        private bool CheckInterval(long newTime, long oldTime)
        {
            // With spamInterval 3, a report at 103 counts as a repeat of one at 101 (difference 2)
            // but not of one at 100 (difference 3).
            return (newTime - oldTime) < settings.spamInterval;
        }

        private void AddToCache(BacktraceData backtraceData)
        {
            // Fills the first empty slot. When all five are taken, it replaces the entry with the
            // lowest timestamp older than the new report, or slot 0 if none is older.
            var minTimeStamp = backtraceData.Timestamp;
            int minIndex = 0;

            for (int i = 0; i < dataCache.Length; i++)
            {
                if (dataCache[i] == null)
                {
                    dataCache[i] = backtraceData;
                    return;
                }

                if (dataCache[i].Timestamp < minTimeStamp)
                {
                    minTimeStamp = dataCache[i].Timestamp;
                    minIndex = i;
                }
            }

            dataCache[minIndex] = backtraceData;
        }
    }
}

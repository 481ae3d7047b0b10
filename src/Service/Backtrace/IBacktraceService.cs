/*
 * Service contract for sending either a free-text report or an exception; the nested BacktraceData
 * class has no members.
 */
using System;
using Framework.Services;


namespace Service.Backtrace
{
    [global::Generator.EZService]
    public interface IBacktraceService : IService
    {
        [global::Generator.EZServiceData]
        public class BacktraceData
        {
        }

        void ReportData(string data);
        void ReportException(Exception ex);
    }
}

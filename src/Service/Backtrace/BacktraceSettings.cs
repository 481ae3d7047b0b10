/*
 * Settings asset for Backtrace: per-classifier report handling, the spam interval and log sampling
 * rates, with GetReportSetup choosing the handling that applies to a report.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Service.Backtrace
{
    [CreateAssetMenu(fileName = "BacktraceSettings", menuName = "Settings/BacktraceSettings")]
    public class BacktraceSettings : ScriptableObject
    {
        /// <summary>
        /// Same Resources path the service loads this asset from.
        /// </summary>
        public const string EXPECTED_PATH = "Settings/BacktraceSettings";

        [Tooltip("Define how Reports are handled for each type")]
        public List<ReportSetup> reportSetups = new List<ReportSetup>();


        /// <summary>
        /// BacktraceSpamFilter compares this value against the difference between two report
        /// timestamps.
        /// </summary>
        [Tooltip("minimum time in seconds between two identical reports")]
        public int spamInterval = 3;

        [Header("Log Random Sampling Rates")]
        [Range(0, 1)]
        public float buildLogSamplingRate = 0.01f;

        [Range(0, 1)]
        public float devBuildLogSamplingRate = 1;

        [Range(0, 1)]
        public float editorLogSamplingRate = 1;
        
        
        /// <summary>
        /// Looks first for a setup whose reportType name equals the classifier, then for the first
        /// Default setup, and finally builds a new setup. For example, a NullReferenceException
        /// classifier with only a Default entry listed gets that entry, and duplicate entries
        /// resolve to the earliest one.
        /// </summary>
        public ReportSetup GetReportSetup(string classifier)
        {
            for (var i = 0; i < reportSetups.Count; i++)
            {
                if (reportSetups[i].reportType.ToString() == classifier)
                {
                    return reportSetups[i];
                }
            }

            for (var i = 0; i < reportSetups.Count; i++)
            {
                if (reportSetups[i].reportType == ReportType.Default)
                {
                    return reportSetups[i];
                }
            }

            //should not be reached
            return new ReportSetup();
        }

        public enum ReportType
        {
            Default
        }
    }

    [Serializable]
    public class ReportSetup
    {
        public BacktraceSettings.ReportType reportType;
        public bool attachSavegame;
        public bool checkForSpam;

        /// <summary>
        /// Both options default to on, so new list entries and the GetReportSetup fallback attach
        /// savegames and check for spam.
        /// </summary>
        public ReportSetup()
        {
            reportType = BacktraceSettings.ReportType.Default;
            attachSavegame = true;
            checkForSpam = true;
        }
    }
}

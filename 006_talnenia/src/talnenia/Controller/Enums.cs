/*
 * Enum sets for tool IDs, entitlement state and logging.
 */
namespace talnenia.Controller
{
    using System;

    public enum ControllerToolEnum
    {
        InternetCleanerToolID = 30,
        RegCleanerToolID = 60
    }

    public enum EntitlementState
    {
        Unlicensed,
        Free,
        Paid
    }

    public enum LogCategory
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum LogPriority
    {
        /// <summary>
        /// Underlying values do not follow severity: Critical is 4, after Low at 3.
        /// </summary>
        None,
        High,
        Medium,
        Low,
        Critical
    }
}

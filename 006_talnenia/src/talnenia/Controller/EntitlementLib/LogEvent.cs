/*
 * Callback signature that hands a single log message string to subscribers.
 */
namespace talnenia.Controller.EntitlementLib
{
    public delegate void LogEvent(string message);
}

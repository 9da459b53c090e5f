/*
 * Sends each message to CommonUtil.Log with the source "Controller"; the category and priority
 * arguments are not passed on.
 */
using talnenia.Common;


namespace talnenia.Controller
{
    public class ControllerLogging
    {
        public void Log(string message, LogCategory category, LogPriority priority)
        {
            CommonUtil.Log(message, "", "Controller");
        }
    }
}

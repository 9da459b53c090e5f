/*
 * The Prism logger the program installs at start (AppUtils.Initialize sets Logging.Logger to it):
 * each message becomes a line of the application log, marked with its category and priority.
 */
using Microsoft.Practices.Prism.Logging;
using talnenia.Common;

namespace talnenia.Infrastructure
{
    public class LoggerAdapter : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            CommonUtil.Log(message, string.Empty, category + "/" + priority);
        }
    }
}

/*
 * Short forms the models use: Log.Error logs through the Logging facade, and LocalString names the
 * localized texts they show.
 */
using Microsoft.Practices.Prism.Logging;

namespace talnenia.SDKModels
{
    internal static class Log
    {
        internal static void Error(string message, Category category, Priority priority)
        {
            Logging.Log(message, category, priority);
        }
    }

    internal static class LocalString
    {
        internal static string Tool_Canceled => talnenia.Resources.Resources.Resources.Tool_Canceled;
    }
}

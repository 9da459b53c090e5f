/*
 * Stand-in for Prism 4's Microsoft.Practices.Prism.Logging (Prism 4 is not served): the logger
 * interface and its category and priority, in the order 006's LogCategory/LogPriority use, since
 * the integer codes pass between the two.
 */
namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}

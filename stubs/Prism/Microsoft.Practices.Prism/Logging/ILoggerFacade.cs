// Replacement for Prism 4.1's Microsoft.Practices.Prism.Logging.ILoggerFacade, Category and Priority:
// the logger the bootstrapper creates and reports its steps to.
namespace Microsoft.Practices.Prism.Logging
{
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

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
}

// Replacement for Prism 4.1's Microsoft.Practices.Prism.Logging.TextLogger: the bootstrapper's
// default logger, writing each entry as a line to a TextWriter.
using System;
using System.Globalization;
using System.IO;

namespace Microsoft.Practices.Prism.Logging
{
    public class TextLogger : ILoggerFacade
    {
        private readonly TextWriter writer;

        public TextLogger()
            : this(Console.Out)
        {
        }

        public TextLogger(TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            this.writer = writer;
        }

        public void Log(string message, Category category, Priority priority)
        {
            this.writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}. Priority: {2}. Timestamp: {3:yyyy-MM-dd HH:mm:ss}", category.ToString().ToUpperInvariant(), message, priority, DateTime.Now));
        }
    }
}

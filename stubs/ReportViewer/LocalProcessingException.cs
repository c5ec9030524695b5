// Stand-in for LocalProcessingException of the ReportViewer control (Microsoft.Reporting.WinForms;
// a renderer is not rebuilt): thrown when a local report cannot be processed, here when it is
// rendered with no report definition given. Plain C#: usable under Mono.
using System;

namespace Microsoft.Reporting.WinForms
{
    public class LocalProcessingException : Exception
    {
        public LocalProcessingException(string message)
            : base(message)
        {
        }
    }
}

// Stand-in for ReportParameter of the ReportViewer control (Microsoft.Reporting.WinForms; a
// renderer is not rebuilt): a named parameter value handed to a report. Plain C#: usable under
// Mono.
using System.Collections.Generic;

namespace Microsoft.Reporting.WinForms
{
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        public string Name { get; private set; }

        public IList<string> Values { get; private set; }
    }
}

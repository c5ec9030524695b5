// Stand-in for ReportParameterInfo and ReportParameterInfoCollection of the ReportViewer control
// (Microsoft.Reporting.WinForms; a renderer is not rebuilt): what LocalReport.GetParameters gives
// back, a parameter set on the report and its values. Plain C#: usable under Mono.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WinForms
{
    public class ReportParameterInfo
    {
        internal ReportParameterInfo(string name, IEnumerable<string> values)
        {
            Name = name;
            Values = new List<string>(values).AsReadOnly();
        }

        public string Name { get; private set; }

        public IList<string> Values { get; private set; }
    }

    public class ReportParameterInfoCollection : Collection<ReportParameterInfo>
    {
    }
}

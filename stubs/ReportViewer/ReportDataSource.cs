// Stand-in for ReportDataSource and ReportDataSourceCollection of the ReportViewer control
// (Microsoft.Reporting.WinForms; a renderer is not rebuilt): the data given to a report for one of
// its data sets, kept as given. Plain C#: usable under Mono.
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WinForms
{
    public class ReportDataSource
    {
        /// <param name="name">The name of the report's data set the data fills.</param>
        /// <param name="value">The data: a list, a DataTable or any other enumerable.</param>
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }
}

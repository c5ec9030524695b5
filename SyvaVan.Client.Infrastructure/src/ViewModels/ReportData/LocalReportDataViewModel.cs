using System.Collections.Generic;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Infrastructure.ViewModels.ReportData
{
    /// <summary>
    /// A report built for printing or display: the local report with its data sources, its name,
    /// and the parameters set on it, kept so that they can be set again on a viewer's report.
    /// </summary>
    public sealed class LocalReportDataViewModel
    {
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public LocalReportDataViewModel(LocalReport localReport, string reportName)
        {
            LocalReport = localReport;
            ReportName = reportName;
        }

        public LocalReport LocalReport { get; private set; }

        public string ReportName { get; private set; }

        public IList<ReportParameter> Parameters
        {
            get { return _parameters; }
        }

        public void AddParameter(ReportParameter parameter)
        {
            _parameters.Add(parameter);
        }
    }
}

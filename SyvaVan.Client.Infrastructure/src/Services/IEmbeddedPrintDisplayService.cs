/*
 * Creates a LocalReport or a ReportViewer from a report name.
 */
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IEmbeddedPrintDisplayService
    {
        LocalReport CreateLocalReport(string reportName);
        ReportViewer CreateReportViewer(string reportName);
    }
}

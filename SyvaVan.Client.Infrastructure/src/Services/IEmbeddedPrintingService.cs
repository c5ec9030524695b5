/*
 * Resolves a report name to a path string.
 */
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IEmbeddedPrintingService
    {
        string GetReportPath(string reportName);
    }
}

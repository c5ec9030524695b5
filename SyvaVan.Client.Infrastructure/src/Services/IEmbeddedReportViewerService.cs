/*
 * Creates ReportViewers by report name, exports a viewer to a PDF file at a path, and prints a
 * viewer with label sizes and a completion callback.
 */
using System.Drawing;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Infrastructure.Services {
    public interface IEmbeddedReportViewerService {
        ReportViewer Create(string reportName);
        void ExportToPDF(ReportViewer viewer, string path);
        void Print(ReportViewer viewer, string printer, bool isLabel, Size? labelSettingSize, Size? labelReportSize, System.Action callback);
        /// <summary>
        /// Same as the previous overload, with a hidePrintDialog flag added.
        /// </summary>
        void Print(ReportViewer viewer, string printer, bool isLabel, Size? labelSettingSize, Size? labelReportSize, bool hidePrintDialog, System.Action callback);
    }
}

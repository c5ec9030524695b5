/*
 * Builds Report Viewer objects for reports embedded in the assembly: each method checks the name,
 * asks the imported IEmbeddedPrintService for the resource path, and throws
 * InvalidOperationException when either is empty.
 */
namespace SyvaVan.Client.Modules.Printing.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Forms;
    using log4net;
    using Microsoft.Reporting.WinForms;
    using SyvaVan.Client.Infrastructure.Services;

    [Export(typeof(IEmbeddedPrintDisplayService))]
    public sealed class EmbeddedPrintDisplayService : IEmbeddedPrintDisplayService
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by MEF; both methods rely on it for the name-to-resource lookup.
        /// </summary>
        [Import]
        public IEmbeddedPrintService EmbeddedPrintService { get; set; }

        /// <summary>
        /// Returns a LocalReport that only names the embedded resource; data sources and rendering
        /// are left to the caller.
        /// </summary>
        public LocalReport CreateLocalReport(string reportName)
        {
            if (string.IsNullOrEmpty(reportName))
                throw new InvalidOperationException("Report Name not specified");

            string reportPath = EmbeddedPrintService.GetReportPath(reportName);

            // GetReportPath signals an unknown name with an empty string, which becomes an
            // exception here.
            if (string.IsNullOrEmpty(reportPath))
                throw new InvalidOperationException(string.Format("Report Definition not known - {0}", reportName));

            var report = new LocalReport() { ReportEmbeddedResource = reportPath };
            return report;
        }

        /// <summary>
        /// Returns a viewer for on-screen display in local processing mode, in print layout at
        /// full-page zoom with the print button shown, the back, find, refresh and stop controls
        /// hidden, and a width of 900.
        /// </summary>
        public ReportViewer CreateReportViewer(string reportName)
        {
            if (string.IsNullOrEmpty(reportName))
                throw new InvalidOperationException("Report Name not specified");

            string reportPath = EmbeddedPrintService.GetReportPath(reportName);

            if (string.IsNullOrEmpty(reportPath))
                throw new InvalidOperationException(string.Format("Report Definition not known - {0}", reportName));

            var viewer = new ReportViewer()
            {
                ProcessingMode = ProcessingMode.Local
            };

            viewer.SetDisplayMode(DisplayMode.PrintLayout);
            viewer.ZoomMode = ZoomMode.FullPage;
            viewer.ShowPrintButton = true;
            viewer.ShowProgress = true;
            viewer.ShowPrintButton = true;
            viewer.ShowBackButton = false;
            viewer.ShowFindControls = false;
            viewer.ShowRefreshButton = false;
            viewer.ShowStopButton = false;
            viewer.Width = 900;
            viewer.LocalReport.ReportEmbeddedResource = reportPath;

            log.Debug(string.Format("{0}~{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

            return viewer;
        }
    }
}

/*
 * Builds a locally processed WinForms ReportViewer for a named embedded report definition, and can
 * then export or print that viewer's report. Create looks the name up through the imported
 * EmbeddedReportService, so MEF composition must set that property before Create is called.
 * ExportToPDF renders straight to a file. Print passes the viewer's LocalReport and copy count to
 * the nested ReportPrintDocument, which renders every page up front and runs the callback when the
 * job ends.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.Reporting.Services
{
    /// <summary>
    /// Embeds ReportViewer for Display
    /// </summary>
    [Export(typeof (IEmbeddedReportViewerService))]
    public sealed partial class EmbeddedReportViewerService : IEmbeddedReportViewerService
    {
        [Import]
        public IEmbeddedReportService EmbeddedReportService
        {
            get; set;
        }

        /// <summary>
        /// Throws InvalidOperationException if the name is empty or the embedded report service
        /// cannot resolve it. The returned viewer has no data sources and is not placed on any form
        /// yet.
        /// </summary>
        public ReportViewer Create(string reportName)
        {
            if (String.IsNullOrEmpty(reportName))
            {
                throw new InvalidOperationException("Report Name not specified");
            }

            var definition = EmbeddedReportService.GetReportPath(reportName);

            if (String.IsNullOrEmpty(definition))
            {
                throw new InvalidOperationException(
                    String.Format("Report Definition not known - {0}", reportName));
            }

            var viewer = new ReportViewer
                              {
                                  ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local,
                              };

            // Print layout with page-width zoom shows the pages as they will print.
            viewer.SetDisplayMode(DisplayMode.PrintLayout);
            viewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
            viewer.ShowPrintButton = true;
            viewer.ShowProgress = true;
            viewer.ShowPrintButton = true;
            viewer.ShowBackButton = false;
            viewer.ShowFindControls = false;
            viewer.ShowRefreshButton = false;
            viewer.ShowStopButton = false;

            viewer.Width = 900;

            // The resolved value is used as a manifest resource name, so the definition is read
            // from an assembly resource rather than from a file path.
            viewer.LocalReport.ReportEmbeddedResource = definition;

            return viewer;
        }

        public void ExportToPDF(ReportViewer viewer, String path)
        {
            if (viewer == null)
            {
                throw new InvalidOperationException("Report Viewer not initialised");
            }

            String mimeType;
            String encoding;
            String extension;
            String[] streams;
            Warning[] warnings;
            // No device info is passed, so the PDF follows the report's own page settings. The
            // mime type, extension, streams and warnings that come back are not used.
            Byte[] byteArray = viewer.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension,
                                                   out streams, out warnings);

            // FileMode.Create overwrites any file that already exists at path.
            var fs = new System.IO.FileStream(path, System.IO.FileMode.Create);
            fs.Write(byteArray, 0, byteArray.Length);
            fs.Close();
        }

        /// <summary>
        /// Passes HidePrintWindow as false, so the default print controller and its status dialog
        /// stay in place.
        /// </summary>
        public void Print(ReportViewer viewer, String printer, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            Print(viewer, printer, isLabel, labelSettingSize, labelReportSize, false, callback);
        }

        /// <summary>
        /// isLabel and both label sizes are not forwarded. The copy count comes from the viewer's
        /// PrinterSettings.
        /// </summary>
        public void Print(ReportViewer viewer, String printer, bool isLabel, Size? labelSettingSize, Size? labelReportSize, bool HidePrintWindow, Action callback)
        {
            var printDoc = new ReportPrintDocument(viewer.LocalReport, printer, viewer.PrinterSettings.Copies, callback);

            if (HidePrintWindow)
            {
                // StandardPrintController prints without the progress dialog that the default
                // controller shows.
                System.Drawing.Printing.PrintController printController = new StandardPrintController();
                printDoc.PrintController = printController;
            }

            printDoc.Print();
        }
    }
}

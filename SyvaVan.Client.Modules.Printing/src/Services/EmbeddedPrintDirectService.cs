/*
 * Prints Report Viewer local reports straight to a named printer without displaying them. Each
 * public Print overload funnels into PrintRequest, which builds a ReportPrintDocument; its
 * constructor renders every page of every report to EMF memory streams, and the printing events
 * then draw those streams one per page. PrintRequest owns all cleanup: it disposes the reports and
 * the document and forces a garbage collection. It calls the caller's callback from OnEndPrint, or
 * from its finally block when a failure was caught before OnEndPrint called it. Errors are logged
 * and not rethrown.
 */
namespace SyvaVan.Client.Modules.Printing.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using log4net;
    using Microsoft.Reporting.WinForms;
    using SyvaVan.Client.Infrastructure.Services;

    [Export(typeof(IEmbeddedPrintDirectService))]
    public sealed class EmbeddedPrintDirectService : IEmbeddedPrintDirectService
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Single-report overload for ordinary pages: wraps the report in a one-item list and
        /// passes isLabel false with no sizes, so the defaults in ReportPrintDocument apply.
        /// </summary>
        public void Print(LocalReport report, string printer, int copies, bool hidePrintDialog, Action callback)
        {
            IEnumerable<LocalReport> reports = new List<LocalReport> { report };
            PrintRequest(ref reports, printer, copies, hidePrintDialog, false, null, null, callback);
        }

        /// <summary>
        /// Single-report overload that forwards label mode and optional sizes; a null size keeps
        /// the matching default.
        /// </summary>
        public void Print(LocalReport report, string printer, int copies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            IEnumerable<LocalReport> reports = new List<LocalReport> { report };
            PrintRequest(ref reports, printer, copies, hidePrintDialog, isLabel, labelSettingSize, labelReportSize, callback);
        }

        /// <summary>
        /// All reports go into one print job in sequence order; the sequence is passed by ref only
        /// to be forwarded, and its reports are disposed afterwards.
        /// </summary>
        public void Print(ref IEnumerable<LocalReport> reports, string printer, int copies, bool hidePrintDialog, Action callback)
        {
            PrintRequest(ref reports, printer, copies, hidePrintDialog, false, null, null, callback);
        }

        /// <summary>
        /// Fully parameterised form; every other overload reduces to this same PrintRequest call.
        /// </summary>
        public void Print(ref IEnumerable<LocalReport> reports, string printer, int copies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            PrintRequest(ref reports, printer, copies, hidePrintDialog, isLabel, labelSettingSize, labelReportSize, callback);
        }

        /// <summary>
        /// Prints all reports as one job. Every report in the sequence is released and disposed
        /// afterwards, whether printing succeeded or failed, so callers must not reuse them.
        /// Building the document renders every page, so it is done inside the try block and
        /// rendering errors get the same cleanup.
        /// </summary>
        private void PrintRequest(ref IEnumerable<LocalReport> reports, string printer, int copies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            // rpt stays null when the constructor throws, which is why the finally block checks it
            // before disposing.
            ReportPrintDocument rpt = null;
            PrintController controller = null;
            // isResetCallback marks a caught failure; isCallbackDone is set by the wrapped
            // callback so the finally block does not call it again after OnEndPrint already has.
            var isResetCallback = false;
            var isCallbackDone = false;

            try
            {
                // The lambda records the call in isCallbackDone before running the caller's
                // callback, so even a callback that throws is not repeated by the finally block.
                rpt = new ReportPrintDocument(reports, printer, (short)copies, isLabel, labelSettingSize, labelReportSize, () => { isCallbackDone = true; callback(); });

                if (hidePrintDialog)
                {
                    // StandardPrintController sends pages to the printer without the
                    // printing-status dialog of the default controller.
                    controller = new StandardPrintController();
                    rpt.PrintController = controller;
                }

                // Print raises OnBeginPrint, then OnQueryPageSettings and OnPrintPage for each
                // page, then OnEndPrint.
                rpt.Print();
            }
            catch (OutOfMemoryException error)
            {
                // Each catch only logs and flags the failure; the exception is swallowed, so the
                // call returns normally and the callback is the caller's only signal that the job
                // has ended.
                isResetCallback = true;
                if (log.IsErrorEnabled)
                {
                    log.ErrorFormat("Error printing document - Out Of Memory Exception{0}{1}", Environment.NewLine, error.ToString());
                }
            }
            catch (LocalProcessingException error)
            {
                isResetCallback = true;
                if (log.IsErrorEnabled)
                {
                    log.ErrorFormat("Error printing document - Local Processing Exception{0}{1}", Environment.NewLine, error.ToString());
                }
            }
            catch (Exception error)
            {
                // Any other exception, including the NullReferenceException an empty report
                // sequence causes in the constructor, takes the same path.
                isResetCallback = true;
                if (log.IsErrorEnabled)
                {
                    log.ErrorFormat("Error printing document - Exception{0}{1}", Environment.NewLine, error.ToString());
                }
            }
            finally
            {
                // Runs on success and failure; each report's sandbox AppDomain is released before
                // the report is disposed, and an empty sequence skips the loop.
                foreach (LocalReport report in reports)
                {
                    report.ReleaseSandboxAppDomain();
                    report.Dispose();
                }

                if (rpt != null)
                {
                    rpt.Dispose();
                }

                controller = null;
                // Asks the next collection to compact the large object heap once, then collects
                // and waits for finalizers, so memory from the disposed page streams and reports
                // is reclaimed before the callback runs.
                System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect();
                GC.WaitForPendingFinalizers();

                // Only on the failure path, and only when OnEndPrint has not already called it.
                if (isResetCallback && !isCallbackDone)
                {
                    callback();
                }
            }

            // Reached after success and after a caught failure alike, because no exception leaves
            // the try block.
            log.Debug(string.Format("{0}~{1}~End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
        }

        /// <summary>
        /// PrintDocument that renders all its reports up front and replays the stored EMF pages
        /// while printing; it owns the page streams and frees them in Dispose.
        /// </summary>
        private class ReportPrintDocument : PrintDocument
        {
            private string _printer;
            private Action _callback;
            private PageSettings _pageSettings;
            private int _currentPage;
            /// <summary>
            /// One MemoryStream per rendered page, in report order then page order; OnPrintPage
            /// reads it by _currentPage.
            /// </summary>
            private List<Stream> _pages = new List<Stream>();

            /// <summary>
            /// Label sizes are in hundredths of an inch and set both the custom paper size and the
            /// rectangle each page is drawn into; 827 by 1169 becomes 8.27in by 11.69in.
            /// </summary>
            private int _labelWidth = 827;
            private int _labelHeight = 1169;
            /// <summary>
            /// Report sizes only feed the EMF device info as the rendered page size, so the default
            /// height of 1129 becomes a PageHeight of 11.29in.
            /// </summary>
            private int _reportWidth = 827;
            private int _reportHeight = 1129;

            public ReportPrintDocument(IEnumerable<LocalReport> reports, string printer, short copies, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
            {
                log.Debug(string.Format("{0}~{1}~Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                _printer = printer;
                _callback = callback;

                // A null size keeps the defaults above; a supplied size replaces both its width
                // and height.
                if (labelSettingSize != null)
                {
                    _labelWidth = labelSettingSize.Value.Width;
                    _labelHeight = labelSettingSize.Value.Height;
                }

                if (labelReportSize != null)
                {
                    _reportWidth = labelReportSize.Value.Width;
                    _reportHeight = labelReportSize.Value.Height;
                }

                log.Debug(string.Format("{0}~{1}~Page Settings Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                // With an empty sequence FirstOrDefault returns null and this line throws before
                // anything is rendered.
                reports.FirstOrDefault().GetDefaultPageSettings();

                log.Debug(string.Format("{0}~{1}~Page Settings End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                // This separate PageSettings, not DefaultPageSettings, carries the printer name
                // and custom paper size; OnQueryPageSettings hands each page a clone of it and
                // CreateEMFDeviceInfo reads it.
                _pageSettings = new PageSettings
                {
                    PrinterSettings =
                    {
                        PrinterName = this._printer
                    }
                };

                PrinterSettings.PrinterName = this._printer;
                // The copy count goes to the printer settings; this class draws each stored page
                // once per job whatever the count.
                PrinterSettings.Copies = copies;
                // PaperSize takes hundredths of an inch, the same unit as the label fields.
                _pageSettings.PaperSize = new PaperSize("Custom", Convert.ToInt32(_labelWidth), Convert.ToInt32(_labelHeight));

                // Ordinary documents get 50 (0.5in) top and left margins on DefaultPageSettings,
                // and OriginAtMargins moves the drawing origin to the margin corner; labels keep
                // the default origin.
                if (!isLabel)
                {
                    DefaultPageSettings.Margins.Top = 50;
                    DefaultPageSettings.Margins.Left = 50;

                    OriginAtMargins = true;
                }

                log.Debug(string.Format("{0}~{1}~Render Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                // A render failure disposes the streams gathered so far and rethrows; PrintRequest
                // never gets a reference to this object in that case, so it could not dispose it.
                try
                {
                    RenderAllLocalReportPages(reports);
                }
                catch
                {
                    Dispose();
                    throw;
                }

                log.Debug(string.Format("{0}~{1}~Render End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
            }

            /// <summary>
            /// Disposes every page stream and empties the list, leaving the document with no pages
            /// to print.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    foreach (Stream stream in _pages)
                    {
                        stream.Dispose();
                    }

                    _pages.Clear();
                }
            }

            // Handle OnBeginPrint event
            protected override void OnBeginPrint(PrintEventArgs e)
            {
                log.Debug(string.Format("{0}~{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                base.OnBeginPrint(e);

                // Resets the page index so each print run starts from the first stored page.
                _currentPage = 0;
            }

            // Handle OnEndPrint event
            protected override void OnEndPrint(PrintEventArgs e)
            {
                log.Debug(string.Format("{0}~{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                base.OnEndPrint(e);

                // Completion callback for a normal run; PrintRequest calls it only when printing
                // threw before this ran.
                _callback();
            }

            // Handle OnPrintPage event
            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                log.Debug(string.Format("{0}~{1}~Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                base.OnPrintPage(e);

                try
                {
                    var marginx = e.PageSettings.HardMarginX;
                    var marginy = e.PageSettings.HardMarginY;
                }
                catch { }

                // Rendering wrote into the stream and moved its position, so it is rewound before
                // Metafile reads it.
                Stream pageToPrint = _pages[_currentPage];
                pageToPrint.Position = 0;
                using (var pageImage = new Metafile(pageToPrint))
                {
                    // Draws at the top-left of the page bounds at the label size, not the report
                    // size; the white fill first covers the area behind any transparent parts of
                    // the image.
                    var img = new Rectangle(e.PageBounds.Left, e.PageBounds.Top, _labelWidth, _labelHeight);
                    e.Graphics.FillRectangle(Brushes.White, img);
                    e.Graphics.DrawImage(pageImage, img);
                    // HasMorePages stays true until every stored stream is used: with 3 pages, the
                    // third call raises _currentPage to 3 and ends the job.
                    _currentPage++;
                    e.HasMorePages = (_currentPage < _pages.Count);
                }

                log.Debug(string.Format("{0}~{1}~End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
            }

            protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
            {
                // Each page gets its own copy of _pageSettings, so the printer name and custom
                // paper size apply to it and changes made to that copy do not reach the shared
                // instance.
                e.PageSettings = (PageSettings)_pageSettings.Clone();
            }

            /// <summary>
            /// Renders each report in sequence order with the same EMF device info; the renderer
            /// asks LocalReportCreateStreamCallback for a stream per page, which fills _pages.
            /// </summary>
            private void RenderAllLocalReportPages(IEnumerable<LocalReport> reports)
            {
                log.Debug(string.Format("{0}~{1}~Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
                string deviceInfo = CreateEMFDeviceInfo();
                Warning[] warnings;
                foreach (LocalReport report in reports)
                {
                    report.Render("IMAGE", deviceInfo, this.LocalReportCreateStreamCallback, out warnings);
                }
                log.Debug(string.Format("{0}~{1}~End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
            }

            /// <summary>
            /// Called by the renderer for each output stream; the stream is kept in _pages, so this
            /// document, not the renderer, owns it until Dispose.
            /// </summary>
            private Stream LocalReportCreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek)
            {
                log.Debug(string.Format("{0}~{1}~Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
                var stream = new MemoryStream();
                this._pages.Add(stream);
                log.Debug(string.Format("{0}~{1}~End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
                return stream;
            }

            /// <summary>
            /// Builds the image renderer's device info: EMF output, StartPage and EndPage of 0 for
            /// the whole report, zero margins, and the report size converted to inches.
            /// </summary>
            private string CreateEMFDeviceInfo()
            {
                log.Debug(string.Format("{0}~{1}~Start", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
                PaperSize paperSize = _pageSettings.PaperSize;
                Margins margins = _pageSettings.Margins;
                log.Debug(string.Format("{0}~{1}~End", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));

                return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                @"<DeviceInfo>
                            <OutputFormat>emf</OutputFormat>
                            <StartPage>0</StartPage>
                            <EndPage>0</EndPage>
                            <MarginTop>{0}</MarginTop>
                            <MarginLeft>{1}</MarginLeft>
                            <MarginRight>{2}</MarginRight>
                            <MarginBottom>{3}</MarginBottom>
                            <PageHeight>{4}</PageHeight>
                            <PageWidth>{5}</PageWidth>
                        </DeviceInfo>",
                        //We hard code the margins - we don't want margins
                        ToInches(0),
                        ToInches(0),
                        ToInches(0),
                        ToInches(0),

                        //Use the ReportSize
                        ToInches(this._reportHeight),
                        ToInches(this._reportWidth));
            }

            /// <summary>
            /// Converts hundredths of an inch to a device-info length: 827 gives 8.27 and then
            /// "8.27in", with invariant culture keeping a dot as the decimal separator.
            /// </summary>
            private static string ToInches(int hundrethsOfInch)
            {
                return (hundrethsOfInch / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + "in";
            }
        }
    }
}

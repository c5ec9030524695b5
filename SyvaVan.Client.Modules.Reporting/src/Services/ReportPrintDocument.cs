/*
 * Prints a LocalReport by rendering each page to an EMF metafile in its own MemoryStream, then
 * drawing those metafiles onto printer pages. Rendering happens in the constructor, using the
 * paper size and margins copied from the report's default page settings. During printing,
 * OnBeginPrint resets the page index, OnQueryPageSettings supplies a copy of the stored settings,
 * OnPrintPage draws the current stream and advances, and OnEndPrint runs the caller's callback.
 * Dispose releases the page streams.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Modules.Reporting.Services
{
    public sealed partial class EmbeddedReportViewerService
    {
        private class ReportPrintDocument : PrintDocument
        {
            #region Private Fields
            private string _printer;
            private readonly Action _callback;
            private PageSettings _pageSettings;
            private int _currentPage;

            /// <summary>
            /// List of MemoryStreams with report pages
            /// </summary>
            private List<Stream> _pages = new List<Stream>();
            #endregion

            /// <summary>
            /// All pages are rendered here, before Print is called, so rendering errors surface
            /// when the document is created rather than during printing.
            /// </summary>
            public ReportPrintDocument(LocalReport localReport, string printer, short copies, Action afterPrintCallback)
            {
                _printer = printer;
                _callback = afterPrintCallback;

                ReportPageSettings reportPageSettings = localReport.GetDefaultPageSettings();
                _pageSettings = new PageSettings();
                // The printer name is set both on the stored page settings and on the document's
                // own PrinterSettings, so the per-page settings and the print job target the same
                // printer.
                _pageSettings.PrinterSettings.PrinterName = _printer;
                PrinterSettings.PrinterName = _printer;
                PrinterSettings.Copies = copies;

                // CreateEMFDeviceInfo reads these values back from _pageSettings, so they must be
                // assigned before RenderAllLocalReportPages runs.
                _pageSettings.PaperSize = reportPageSettings.PaperSize;
                _pageSettings.Margins = reportPageSettings.Margins;

                // Render report as image
                RenderAllLocalReportPages(localReport);
            }

            #region Overrides
            /// <summary>
            /// The page streams are released only on explicit disposal, not from a finalizer.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);

                if (disposing)
                {
                    // Dispose list of MemoryStreams
                    foreach (Stream stream in _pages)
                    {
                        stream.Dispose();
                    }
                    _pages.Clear();
                }
            }

            /// <summary>
            /// Resetting the index lets the same document be printed again from page one.
            /// </summary>
            protected override void OnBeginPrint(PrintEventArgs e)
            {
                base.OnBeginPrint(e);

                // Reset current page counter
                _currentPage = 0;
            }

            protected override void OnEndPrint(PrintEventArgs e)
            {
                base.OnEndPrint(e);
                // A null callback would throw here, so callers must pass an action even when
                // nothing needs to follow printing.
                _callback.Invoke();
            }

            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                base.OnPrintPage(e);

                int nLeftMargin = 0;
                int nTopMargin = 0;
                try
                {
                    // Hard margins are the printer's unprintable offsets in hundredths of an inch.
                    // If reading them throws, both stay 0 and the page is drawn from the printable
                    // origin.
                    nLeftMargin = (int)e.PageSettings.HardMarginX;
                    nTopMargin = (int)e.PageSettings.HardMarginY;
                }
                catch
                {
                }

                // With three rendered pages, _currentPage takes the values 0, 1 and 2. After the
                // third page it becomes 3, and HasMorePages is false.
                Stream pageToPrint = _pages[_currentPage];
                // Rendering leaves each stream positioned at its end, so it must be rewound before
                // Metafile can read it.
                pageToPrint.Position = 0;

                using (var pageImage = new Metafile(pageToPrint))
                {
                    // Adjust rendering area
                    var adjustedRect = new Rectangle(
                        e.PageBounds.Left - (int)nLeftMargin,
                        e.PageBounds.Top - (int)nTopMargin,
                        e.PageBounds.Width,
                        e.PageBounds.Height);

                    // Draw a white background for the report
                    e.Graphics.FillRectangle(Brushes.White, adjustedRect);

                    // Draw the report content
                    e.Graphics.DrawImage(pageImage, adjustedRect);

                    // Prepare for the next page. Make sure we haven't hit the end.
                    _currentPage++;
                    e.HasMorePages = (_currentPage < _pages.Count);
                }


            }

            protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
            {
                // A clone is returned so changes made during printing cannot alter the stored
                // settings. Every page therefore gets the report's paper size and margins.
                e.PageSettings = (PageSettings)_pageSettings.Clone();
            }
            #endregion

            #region Private Methods
            private void RenderAllLocalReportPages(LocalReport localReport)
            {
                string deviceInfo = CreateEMFDeviceInfo();

                Warning[] warnings;
                // The IMAGE renderer asks LocalReportCreateStreamCallback for a new stream for
                // each page, so _pages fills in page order.
                localReport.Render("IMAGE", deviceInfo, LocalReportCreateStreamCallback, out warnings);
            }

            /// <summary>
            /// Callback that create new MemoryStream for current report page
            /// </summary>
            /// <param name="name"></param>
            /// <param name="extension"></param>
            /// <param name="encoding"></param>
            /// <param name="mimeType"></param>
            /// <param name="willSeek"></param>
            /// <returns></returns>
            private Stream LocalReportCreateStreamCallback(string name, string extension,
                Encoding encoding, string mimeType, bool willSeek)
            {
                // The order in which streams are added becomes the print order that OnPrintPage
                // follows.
                var memoryStream = new MemoryStream();
                _pages.Add(memoryStream);
                return memoryStream;
            }

            /// <summary>
            /// Create device info in EMF format
            /// Allows to set margins and page size via code instead of (possibly missing) report property
            /// </summary>
            /// <returns></returns>
            private string CreateEMFDeviceInfo()
            {
                PaperSize paperSize = _pageSettings.PaperSize;
                Margins margins = _pageSettings.Margins;

                // StartPage and EndPage of 0 request every page. InvariantCulture keeps the output
                // independent of the machine's locale.
                return string.Format(CultureInfo.InvariantCulture,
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
                        ToInches(margins.Top), 
                        ToInches(margins.Left), 
                        ToInches(margins.Right),
                        ToInches(margins.Bottom), 
                        ToInches(paperSize.Height), 
                        ToInches(paperSize.Width));
            }

            private static string ToInches(int hundrethsOfInch)
            {
                // Converts hundredths of an inch into an inch string. For example, 1100 becomes
                // "11in" and 25 becomes "0.25in", always with a dot as the decimal separator.
                return ((double)hundrethsOfInch / 100).ToString(CultureInfo.InvariantCulture) + "in";
            }
            #endregion
        }
    }
}

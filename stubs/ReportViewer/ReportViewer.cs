// Stand-in for the ReportViewer control of Microsoft.Reporting.WinForms (a renderer is not
// rebuilt): a plain WinForms control that keeps its LocalReport and the settings it is given, and
// draws nothing.
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : Control
    {
        private readonly LocalReport _localReport = new LocalReport();
        private PrinterSettings _printerSettings;

        /// <summary>
        /// The report the viewer shows.
        /// </summary>
        public LocalReport LocalReport
        {
            get { return _localReport; }
        }

        public ProcessingMode ProcessingMode { get; set; }

        public DisplayMode DisplayMode { get; private set; }

        public ZoomMode ZoomMode { get; set; }

        public bool ShowPrintButton { get; set; }

        public bool ShowProgress { get; set; }

        public bool ShowBackButton { get; set; }

        public bool ShowFindControls { get; set; }

        public bool ShowRefreshButton { get; set; }

        public bool ShowStopButton { get; set; }

        /// <summary>
        /// The printer settings a print from the viewer uses (the copy count among them); made on
        /// first use.
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            get { return _printerSettings ?? (_printerSettings = new PrinterSettings()); }
        }

        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
        }

        /// <summary>
        /// Shows the report afresh from its data sources and parameters; the stand-in draws
        /// nothing.
        /// </summary>
        public void RefreshReport()
        {
        }
    }
}

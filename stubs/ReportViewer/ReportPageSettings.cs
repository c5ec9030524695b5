// Stand-in for ReportPageSettings of the ReportViewer control (Microsoft.Reporting.WinForms; a
// renderer is not rebuilt): the paper size and margins a report prints on. Uses
// System.Drawing.Printing, so it is kept apart from the plain data holders.
using System.Drawing.Printing;

namespace Microsoft.Reporting.WinForms
{
    public class ReportPageSettings
    {
        /// <summary>
        /// An A4 page (827 by 1169 hundredths of an inch) with no margins.
        /// </summary>
        internal ReportPageSettings()
        {
            PaperSize = new PaperSize("A4", 827, 1169);
            Margins = new Margins(0, 0, 0, 0);
        }

        public PaperSize PaperSize { get; private set; }

        public Margins Margins { get; private set; }
    }
}

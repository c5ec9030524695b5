/*
 * Prints one or several local reports to a named printer with a copy count, an optional hidden
 * dialog and a completion callback; the longer overloads add label mode and label sizes.
 */
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using System.Drawing;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IEmbeddedPrintDirectService
    {
        void Print(LocalReport report, string printer, int noCopies, bool hidePrintDialog, System.Action callback);
        void Print(LocalReport report, string printer, int noCopies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, System.Action callback);
        /// <summary>
        /// The report sequence is passed by ref, so the implementation can replace the caller's
        /// sequence.
        /// </summary>
        void Print(ref IEnumerable<LocalReport> reports, string printer, int noCopies, bool hidePrintDialog, System.Action callback);
        void Print(ref IEnumerable<LocalReport> reports, string printer, int noCopies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, System.Action callback);
    }
}

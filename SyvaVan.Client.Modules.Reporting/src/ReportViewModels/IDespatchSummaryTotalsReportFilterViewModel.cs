/*
 * The despatch summary totals filter exposes three selection commands: processing site, transfer
 * point and pack type.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IDespatchSummaryTotalsReportFilterViewModel
    {
        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectTransferPointCommand { get; }

        ICommand SelectPackTypeCommand { get; }
    }
}

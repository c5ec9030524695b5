using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The despatch stock summary filter selects only a transfer point and a processing site.
    /// </summary>
    public interface IDespatchStockSummaryReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        
    }
}

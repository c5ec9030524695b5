using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The multi-site review filter selects only processing sites.
    /// </summary>
    public interface IMultiSiteReviewReportFilterViewModel
    {
        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }
    }
}

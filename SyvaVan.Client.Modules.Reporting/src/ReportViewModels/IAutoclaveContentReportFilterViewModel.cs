using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Commands that open selection lists for the autoclave content report filter.
    /// </summary>
    public interface IAutoclaveContentReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectAutoclaveCommand { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
    }
}

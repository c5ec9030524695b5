using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Commands that open selection lists for the autoclave status report filter.
    /// </summary>
    public interface IAutoclaveStatusReportFilterViewModel
    {
        ICommand SelectAutoclaveCommand { get; }
        ICommand SelectExtraProcessCommand { get; }
        ICommand SelectReasonCommand { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
        ICommand SelectAutoclaveProcessCommand { get; }
    }
}

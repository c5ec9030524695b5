using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Out and return reasons are chosen through separate commands.
    /// </summary>
    public interface IOutOfServiceReportFilterViewModel
    {
        ICommand SelectOutReasonCommand { get; }
        ICommand SelectReturnReasonCommand { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
        ICommand SelectMachineNameCommand { get; }
    }
}

using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Selection commands for the operator production report filter.
    /// </summary>
    public interface IOperatorProductionReportFilterViewModel
    {
        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
        ICommand SelectAreaCommand { get; }

        
    }
}

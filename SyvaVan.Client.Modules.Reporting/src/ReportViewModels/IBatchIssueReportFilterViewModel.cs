using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Selection commands for the batch issue report filter: processing site and operator only.
    /// </summary>
    public interface IBatchIssueReportFilterViewModel
    {
        #region List selection commands

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }
        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }

        #endregion

    }
}

using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Selection commands for the IAP vacuum packing report filter.
    /// </summary>
    public partial interface IIAPVacuumPackingReportFilterViewModel
    {
        #region List selection commands

        ICommand SelectSpecialityCommand { get; }

        /// <summary>
        /// SelectProcessingSiteCommand - fired when processing site selected
        /// </summary>
        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// SelectOperatorCommand - fired when operator selected
        /// </summary>
        ICommand SelectOperatorCommand { get; }
        ICommand SelectItemTypeCommand { get; }

        #endregion
    }
}

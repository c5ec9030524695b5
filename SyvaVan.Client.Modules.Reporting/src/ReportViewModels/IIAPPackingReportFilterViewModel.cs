using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Commands that open selection lists for the IAP packing report filter.
    /// </summary>
    public interface IIAPPackingReportFilterViewModel
    {
        #region List selection commands

        ICommand SelectTransferPointCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectCategoryCommand { get; }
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

/*
 * The operator production hours filter exposes four list selection commands: processing site,
 * speciality, item type and despatch location.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IOperatorProductionHoursReportFilterViewModel
    {
        #region List selection commands

        ICommand SelectProcessingSiteCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectItemTypeCommand { get; }
        ICommand SelectDespatchLocationCommand { get; }

        #endregion
    }
}

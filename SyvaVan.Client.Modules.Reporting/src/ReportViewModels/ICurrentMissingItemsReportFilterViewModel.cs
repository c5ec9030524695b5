/*
 * Declares the commands the current missing items report filter exposes for picking transfer
 * points, specialities, owner sites and processing sites.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface ICurrentMissingItemsReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectOwnerSiteCommand { get; }
        ICommand SelectProcessingSiteCommand { get; }

    }
}

/*
 * Declares two get-only selection commands, owner site and processing site, for a production
 * filter.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackWeeklyProductionReportFilterViewModel
    {
        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }
    }
}

/*
 * Declares a single get-only command for choosing a processing site.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackLockHistoryReportFilterViewModel
    {
        ICommand SelectProcessingSiteCommand { get; }
    }
}

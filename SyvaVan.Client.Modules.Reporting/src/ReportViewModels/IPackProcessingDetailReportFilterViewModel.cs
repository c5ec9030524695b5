/*
 * Declares one get-only command for choosing an owner site.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackProcessingDetailReportFilterViewModel
    {
        ICommand SelectOwnerSiteCommand { get; }
    }
}

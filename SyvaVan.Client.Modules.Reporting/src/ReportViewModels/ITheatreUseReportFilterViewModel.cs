/*
 * Exposes only a go-back command, with no selection commands for this filter view.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface ITheatreUseReportFilterViewModel
    {
        ICommand ReportGoBackCommand { get; }
    }
}

/*
 * Declares one get-only command for choosing a theatre.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface ITheatrePatientSummaryReportFilterViewModel
    {
        ICommand SelectTheatreCommand { get; }
    }
}

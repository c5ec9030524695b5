/*
 * Declares five get-only selection commands for a theatre patient filter view; implementers supply
 * each command instance and its behaviour.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface ITheatrePatientReportFilterViewModel
    {
        ICommand SelectTheatreProductTypeCommand { get; }

        ICommand SelectTheatreSupplierCommand { get; }

        ICommand SelectTheatreGroupCommand { get; }

        ICommand SelectTheatreCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}

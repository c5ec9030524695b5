/*
 * Declares four get-only selection commands a cost report filter view binds to; implementers
 * supply the instances.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackSMVCostReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectCategoryCommand { get; }
    }
}

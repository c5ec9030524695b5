using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The operator roles report filter screen, as its view imports it.
    /// </summary>
    public interface IOperatorRolesReportFilterViewModel : IReportFilterSearchViewModel<ReportOperatorRoleFilterDTO>
    {
    }
}

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The theatre implant report screen, as its view imports it.
    /// </summary>
    public interface ITheatreImplantReportViewModel : IReportSearchResultsViewModel<ReportTheatreImplantFilterDTO, ReportTheatreImplantPackDTO>
    {
    }
}

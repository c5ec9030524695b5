using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// The theatre pack history screen, as its view imports it.
    /// </summary>
    public interface ITheatrePackHistoryViewModel : ISearchResultsViewModel<TheatrePackHistoryFilterDTO, ReportPackHistoryDTO>
    {
    }
}

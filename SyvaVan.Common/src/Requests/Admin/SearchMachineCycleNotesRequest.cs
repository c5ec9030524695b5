using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to search the machine cycle note data
    /// </summary>
    public sealed class SearchMachineCycleNotesRequest : SearchEntityRequest<TrackingHistoryFilterDTO>
    {
    }
}

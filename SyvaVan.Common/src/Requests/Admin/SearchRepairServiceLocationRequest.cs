using SyvaVan.Common.TransferObjects.Admin;



namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Search the repair service locations
    /// </summary>
    public sealed class SearchRepairServiceLocationRequest : SearchEntityRequest<RepairServiceLocationFilterDTO>
    {
    }
}

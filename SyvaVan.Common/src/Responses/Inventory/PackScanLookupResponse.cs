/*
 * Derives from SearchEntityResponse with PackScanLookUpResultDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackScanLookupResponse : SearchEntityResponse<PackScanLookUpResultDTO>
    {
    }
}

/*
 * Derives from SearchEntityResponse with DecontaminationHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class DecontaminationSearchResponse : SearchEntityResponse<DecontaminationHeaderDTO>
    {
    }
}

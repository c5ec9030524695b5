/*
 * Derives from SearchEntityResponse with PackingMachineHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class PackingMachineSearchResponse : SearchEntityResponse<PackingMachineHeaderDTO>
    {
    }
}

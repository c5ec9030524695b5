/*
 * Sealed subtype of GetSoftPackItemDTO that adds no members of its own.
 */
namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class GetSoftPackItemHeaderDTO : GetSoftPackItemDTO
    {
    }
}

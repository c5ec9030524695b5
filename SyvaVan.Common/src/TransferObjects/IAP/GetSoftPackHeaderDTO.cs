/*
 * Sealed subtype of GetSoftPackDTO that adds no members of its own.
 */
namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class GetSoftPackHeaderDTO : GetSoftPackDTO
    {
    }
}

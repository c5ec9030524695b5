/*
 * Subtype of SoftPackDTO that adds no members of its own.
 */
namespace SyvaVan.Common.TransferObjects.IAP
{
    public class SoftPackHeaderDTO : SoftPackDTO
    {
    }
}

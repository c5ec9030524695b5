/*
 * A sealed subtype of PatientStockItemDTO that adds no members, so it differs only by type.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientStockItemHeaderDTO : PatientStockItemDTO
    {
    }
}

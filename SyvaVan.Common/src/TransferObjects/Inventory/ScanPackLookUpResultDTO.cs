/*
 * Holds a scanned pack's unique code and optional lot number.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class ScanPackLookUpResultDTO : TransferObject
    {
        public string UniqueCode { get; set; }

        public int? LotNumber { get; set; }
    }
}

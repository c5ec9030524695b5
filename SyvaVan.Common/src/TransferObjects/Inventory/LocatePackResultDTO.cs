/*
 * Carries one result of locating a pack: a RecordType value, optional pack and stock headers, a
 * PackItemGIAI code, and position and extra text.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class LocatePackResultDTO : TransferObject
    {
        public LocateResultTypeEnum RecordType { get; set; }
        public PackHeaderDTO pack { get; set; }
        public StockHeaderDTO stock { get; set; }
        public string PackItemGIAI { get; set; }
        public string PositionDescription { get; set; }
        public string AdditionalInformation { get; set; }
    }
}

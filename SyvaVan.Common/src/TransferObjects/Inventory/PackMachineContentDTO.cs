/*
 * Lists one pack inside a machine load by lot, type, codes, description and quantity. Lot and
 * quantity are nullable here, and the class declares no pack ids.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackMachineContentDTO : TransferObject
    {
        #region Properties

        public int? LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public int? Quantity { get; set; }

        #endregion
    }
}

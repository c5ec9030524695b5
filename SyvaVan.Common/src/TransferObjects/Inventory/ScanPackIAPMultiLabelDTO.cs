/*
 * Multi-label IAP scan result that carries only the pack id and lot number, not a pack detail
 * object.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ScanPackIAPMultiLabelDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public Guid PackId { get; set; }

        public int LotNumber { get; set; }

        #endregion
    }
}

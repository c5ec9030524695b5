/*
 * Describes one pack at a despatch store location: its id, item type, description and codes, its
 * lot and quantity, an optional priority with a comment, and when and by whom it was last scanned.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public class DespatchStoreLocationPackDTO : TransferObject
    {
        #region [+Basic Properties]

        public Guid PackId { get; set; }

        public String PackItemType { get; set; }

        public String Description { get; set; }

        public String UniqueCode { get; set; }

        public String UserCode { get; set; }

        public String GIAI { get; set; }

        public Int32 Lot { get; set; }

        public Int32 Quantity { get; set; }

        /// <summary>
        /// Nullable, so a pack can carry no priority value at all.
        /// </summary>
        public SyvaVan.Common.Enums.PackPriorityEnum? CurrentPackPriority { get; set; }

        public String PriorityComment { get; set; }

        public DateTime? LastScanned { get; set; }

        public String LastOperator { get; set; }

        #endregion
    }
}

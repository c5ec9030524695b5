/*
 * Base request for processing a scanned pack. It holds the pack id, trackable flag, lot, an
 * optional quantity and parent entity, the process type, and whether a warning was acknowledged.
 * The sealed ProcessPack stage requests derive from it.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;

    public class ProcessPackDTO : TransferObject
    {
        #region Properties
        public Guid PackId { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public int? Quantity { get; set; }

        public Guid? ParentEntityId { get; set; }

        public PackProcessTypeEnum ProcessType { get; set; }

        public bool HasAcknowledgedWarning { get; set; }

        #endregion
    }
}

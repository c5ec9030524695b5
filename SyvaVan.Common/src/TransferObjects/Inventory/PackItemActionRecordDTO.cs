/*
 * Records one action taken on a pack item, with its type, reason, location and the date it was
 * sent. Clone builds a new instance from Id and the fields declared here.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackItemActionRecordDTO : TransferObject
    {
        public Guid ItemId { get; set; }
        public RepairServiceTypeEnum ItemActionType { get; set; }
        public string Reason { get; set; }
        public string Location { get; set; }
        public DateTime SentDate { get; set; }
        /// <summary>
        /// This class does not declare ICloneable, so callers get an object back and must cast it
        /// themselves.
        /// </summary>
        public object Clone()
        {
            // A member-by-member copy: string references are shared, which is safe because .NET
            // strings are immutable.
            return new PackItemActionRecordDTO
            {
                Id = Id,
                ItemId = ItemId,
                ItemActionType = ItemActionType,
                Reason = Reason,
                Location = Location,
                SentDate = SentDate,
            };
        }
    }
}

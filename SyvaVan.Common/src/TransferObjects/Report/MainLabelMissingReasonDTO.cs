/*
 * Describes a reason entry: its type, concession status, free text, quantity and optional creation
 * date. IsPendingReason is derived from the type, and Clone returns a copy.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Description of MainLabelMissingReasonDTO.
    /// </summary>
    public class MainLabelMissingReasonDTO : TransferObject
    {

        /// <summary>Identifier type</summary>
        public RepairServiceTypeEnum ReasonType { get; set; }


        /// <summary>Concession Status</summary>
        public ConcessionStatusEnum ConcessionStatus { get; set; }


        /// <summary>Reason Text</summary>
        public string ReasonText { get; set; }

        /// <summary>Quantity</summary>
        public long Quantity { get; set; }

        /// <summary>Creation date</summary>
        public DateTime? CreationDate { get; set; }

        /// <summary>Identifies that the selected reason is a pending reason</summary>
        public Boolean IsPendingReason { get { return ReasonType == RepairServiceTypeEnum.Pending; } }

        /// <summary>
        /// Copies Id and the five settable properties into a new instance returned as Object.
        /// IsPendingReason is not copied because it is recomputed from ReasonType, so the clone
        /// reports the same value.
        /// </summary>
        public Object Clone()
        {
            return new MainLabelMissingReasonDTO
            {
                Id = this.Id,
                ReasonType = this.ReasonType,
                ConcessionStatus = this.ConcessionStatus,
                ReasonText = this.ReasonText,
                Quantity = this.Quantity,
                CreationDate = this.CreationDate,
            };

        }
    }
}

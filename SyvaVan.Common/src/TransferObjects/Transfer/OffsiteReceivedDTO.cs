/*
 * Describes one pack received at an offsite point: its tracked status, position and parent type,
 * then pack details. These are codes, description, speciality, expiry, lot, quantity, priority and
 * comment, lock state, last scan and operator, item type, location and transfer point names.
 * Nullable members such as ExpiresDate, CurrentPackPriority and LastScanned may hold no value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public class OffsiteReceivedDTO : TransferObject
    {
        public TrackedEntityStatusEnum Status { get; set; }

        #region Lookup data

        public string Position { get; set; }

        public TrackedEntityTypeEnum ParentType { get; set; }

        #endregion

        #region Pack details

        public Guid PackId { get; set; }
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string PackSpeciality { get; set; }
        public DateTime? ExpiresDate { get; set; }
        /// <summary>
        /// A nullable bool, so it has three states: true, false, or null when unset.
        /// </summary>
        public bool? ExpiresDateToTime { get; set; }
        public int Lot { get; set; }
        public bool IsTrackable { get; set; }
        public int Quantity { get; set; }
        public PackPriorityEnum? CurrentPackPriority { get; set; }
        public string PriorityComment { get; set; }
        public bool IsLocked { get; set; }
        public DateTime? LastScanned { get; set; }
        public string LastOperator { get; set; }
        public string PackItemType { get; set; }
        public LookupNameEnum? PackItemTypeName { get; set; }
        public string LocationDesc { get; set; }
        public string TransferPointName { get; set; }


        #endregion
    }
}

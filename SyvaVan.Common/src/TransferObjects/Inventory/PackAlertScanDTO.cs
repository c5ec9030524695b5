/*
 * Gathers what a pack scan needs to show or act on an alert. It holds the pack and its lot number,
 * lock state, a flag message with expiry and recurrence, the pack codes, the scanning operator and
 * area, which media are assigned, and non-conformance details.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackAlertScanDTO : TransferObject
    {
        public Guid PackDetailId { get; set; }
        public Guid PackId { get; set; }
        /// <summary>
        /// Plain int, so it reads 0 when not set.
        /// </summary>
        public int PackCurrentLotNumber { get; set; }
        public bool IsLocked { get; set; }
        public string FlagMessage { get; set; }
        public bool IsRecurringEvent { get; set; }
        /// <summary>
        /// Nullable, so a flag message can carry no expiry.
        /// </summary>
        public Nullable<DateTime> FlagMessageExpiry { get; set; }
        /// <summary>
        /// Kept apart from IsLocked, so the two lock flags can differ.
        /// </summary>
        public bool IsLockedWhenMsgRead { get; set; }
        public string PackCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackGIAI { get; set; }
        public string PackDescription { get; set; }
        public Nullable<Guid> ScanOperatorId { get; set; }
        public bool IsTheatreOperator { get; set; }
        public string TheatreOperatorName { get; set; }
        public ScannedAreaEnum ScannedArea { get; set; }
        /// <summary>
        /// One flag per media kind: image, three document kinds and video.
        /// </summary>
        public bool IsPackImageAssigned { get; set; }
        public bool IsPackInstructionDocumentAssigned { get; set; }
        public bool IsPackInformationDocumentAssigned { get; set; }
        public bool IsPackTechnicalDocumentAssigned { get; set; }
        public bool IsPackVideoAssigned { get; set; }
        public bool IsNonConformanceAlert { get; set; }
        /// <summary>
        /// Not initialised here, so it is null until assigned.
        /// </summary>
        public IList<NonConformancePackItemDTO> NonConformancePackItems { get; set; }
        public bool HasNonConformanceMedia { get; set; }
        public Nullable<Guid> NonConformanceId { get; set; }
        public bool IsTriggeredByNextLotNumber { get; set; }
    }

}

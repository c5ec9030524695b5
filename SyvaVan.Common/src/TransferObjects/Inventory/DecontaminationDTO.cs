/*
 * Extends the decontamination header with the pack, site and repair location, and identifying
 * details such as manufacturer, model and serial number. It also holds the item's last manual
 * wash, wash inspection, washer, IAP process and autoclave records, and the answers on
 * contamination and decontamination with their reasons.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class DecontaminationDTO : DecontaminationHeaderDTO
    {
        public Nullable<Guid> PackId { get; set; }
        /// <summary>
        /// Unlike the nullable PackId and RepairServiceLocationId, this is a plain Guid, so it
        /// always carries a value.
        /// </summary>
        public Guid SiteLocationId { get; set; }
        public Nullable<Guid> RepairServiceLocationId { get; set; }
        public string ManufacturerName { get; set; }
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }
        public string PackType { get; set; }
        public Nullable<int> LotNumber { get; set; }
        public Nullable<DateTime> LastManualWashDate { get; set; }
        public Nullable<DateTime> LastWashInspectionDate { get; set; }
        public Nullable<DateTime> LastWasherDate { get; set; }
        public Nullable<int> LastWasherCycle { get; set; }
        public string LastWasherName { get; set; }
        public Nullable<Guid> WasherId { get; set; }
        public Nullable<DateTime> LastIAPProcessDate { get; set; }
        public Nullable<DateTime> LastAutoclaveDate { get; set; }
        public Nullable<int> LastAutoclaveCycle { get; set; }
        public string LastAutoclaveName { get; set; }
        public Nullable<Guid> AutoclaveId { get; set; }
        /// <summary>
        /// IsContaminated and IsDecontaminated are nullable, so each has three states: true, false
        /// and unset.
        /// </summary>
        public Nullable<bool> IsContaminated { get; set; }
        /// <summary>
        /// Not initialised here, so it is null until a caller assigns a list.
        /// </summary>
        public List<Guid> ContaminationTypeIds { get; set; }
        public string ContaminationReason { get; set; }
        public Nullable<bool> IsDecontaminated { get; set; }
        public string DecontaminationReason { get; set; }
        public string CertificateVersion { get; set; }
        /// <summary>
        /// Plain bool, unlike the nullable flags above, so it reads false unless set.
        /// </summary>
        public bool IsContaminationReasonRequired { get; set; }
    }
}

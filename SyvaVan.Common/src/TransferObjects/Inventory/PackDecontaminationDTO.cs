/*
 * Holds one pack's data for a decontamination: ids and codes, load time, trackability, lot number,
 * quantity, manufacturer details, and the latest washer, manual wash, wash inspection, IAP and
 * autoclave records.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackDecontaminationDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public Guid PackDetailId { get; set; }
        /// <summary>
        /// Nullable, so the load time can be unset.
        /// </summary>
        public Nullable<DateTime> DateTimeLoaded { get; set; }
        public bool IsTrackable { get; set; }
        /// <summary>
        /// LotNumber and Quantity are plain ints and read 0 when not set.
        /// </summary>
        public int LotNumber { get; set; }
        public string PackItemType { get; set; }
        public string UniqueCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string StatusReason { get; set; }
        public int Quantity { get; set; }
        public string Manufacturer { get; set; }
        public string ModelNo { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// The washer fields match DecontaminationDTO's under other names; for example,
        /// LastWashDateTime here corresponds to LastWasherDate there.
        /// </summary>
        public Nullable<int> LastWasherCycle { get; set; }
        public string LastWasherName { get; set; }
        public Nullable<DateTime> LastWashDateTime { get; set; }
        public Nullable<Guid> WasherId { get; set; }
        public Nullable<DateTime> LastManualWashDateTime { get; set; }
        public Nullable<DateTime> LastWashInspectionDateTime { get; set; }
        public Nullable<DateTime> LastIAPProcessDate { get; set; }
        public Nullable<int> LastAutoclaveCycle { get; set; }
        public string LastAutoclaveName { get; set; }
        /// <summary>
        /// Named LastAutoclaveProcessDate here, while DecontaminationDTO names it
        /// LastAutoclaveDate.
        /// </summary>
        public Nullable<DateTime> LastAutoclaveProcessDate { get; set; }
        public Nullable<Guid> AutoclaveId { get; set; }
    }
}

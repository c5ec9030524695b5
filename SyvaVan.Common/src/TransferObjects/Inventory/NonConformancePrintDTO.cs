/*
 * Gathers the values printed for one non-conformance. These are pack identity, reason, status
 * before and after, concession and target dates, reporter and the last washer and autoclave runs.
 * Summary flags and messages for media and pack items go with a list of the pack items.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class NonConformancePrintDTO : TransferObject
    {
        public bool IsAdHoc { get; set; }

        public string PackDescription { get; set; }

        public string PackUniqueCode { get; set; }

        public string PackUserCode { get; set; }

        public string PackGIAI { get; set; }

        /// <summary>
        /// A display string here, where PackCoreDetailDTO uses a ForeignKeyItem for the same name.
        /// </summary>
        public string DefaultTransferPoint { get; set; }

        public string NCReasonDescription { get; set; }

        public string NCUniqueCode { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Current and new status are separate strings; neither is derived from the other here.
        /// </summary>
        public string StatusDescription { get; set; }

        public string NewStatusDescription { get; set; }

        public string CreationOperatorName { get; set; }

        public DateTime CreationDate { get; set; }

        public bool IsConcession { get; set; }

        /// <summary>
        /// Nullable, so a record that is not a concession can leave the expiry empty.
        /// </summary>
        public DateTime? ConcessionExpiry { get; set; }

        public DateTime? TargetCompletionDate { get; set; }

        public string ReportedBy { get; set; }

        public string LastWasherName { get; set; }

        /// <summary>
        /// Washer and autoclave cycles are nullable longs, so no last cycle can be sent as null.
        /// </summary>
        public long? LastWasherCycle { get; set; }

        public string LastAutoclaveName { get; set; }

        public long? LastAutoclaveCycle { get; set; }

        /// <summary>
        /// HasMedia and HasNCPackItems are set independently of the message strings and the list;
        /// nothing here keeps them in step.
        /// </summary>
        public bool HasMedia { get; set; }

        public string NCMediaMessage { get; set; }

        public bool HasNCPackItems { get; set; }

        public string NCPackItemMessage { get; set; }

        public List<NonConformancePackItemDTO> NonConformancePackItems { get; set; }
    }
}

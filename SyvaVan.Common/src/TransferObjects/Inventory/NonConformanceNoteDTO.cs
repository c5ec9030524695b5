/*
 * Holds one note on a non-conformance: when it was created, who wrote it, the text and two linking
 * ids.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformanceNoteDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }

        public string OperatorName { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// Links the note to its non-conformance record.
        /// </summary>
        public Guid PackNonConformanceId { get; set; }

        public Guid ModuleId { get; set; }
    }
}

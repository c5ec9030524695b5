using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformanceNoteContactDTO : TransferObject
    {
        // Eg., name of operator, transfer point or site.
        public string Name { get; set; }

        // Non-null only if IsSelf = false.
        public string Email { get; set; }

        /// <summary>
        /// When true, Email and OperatorContactEmailId stay null, per the notes on those fields.
        /// </summary>
        public bool IsSelf { get; set; }

        public bool IsOnOperatorContactEmailList { get; set; }

        public Guid PackNonConformanceId { get; set; }

        // Non-null only if IsSelf = false.
        public Guid? OperatorContactEmailId { get; set; }

        // For display
        public string EmailDisplay { get; set; }
    }
}

/*
 * Describes one pack within a loan kit: its identity, approval, last scan position, and counts of
 * attached images, documents and videos. Each read-only boolean property is derived from one
 * stored value and has no setter, so callers change the stored value instead.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Loan
{
    public class LoanKitPackDTO : VersionedObject
    {
        public string ProvisionalDescription { get; set; }

        public Guid ExternalLoanId { get; set; }

        public bool IsModified { get; set; }

        public bool ActiveNonConformance { get; set; }

        public Guid? PackId { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public LookupNameEnum? PackTypeName { get; set; }

        public string Type { get; set; }
        public string GIAI { get; set; }
        public string Code { get; set; }
        public int InstQty { get; set; }

        public string Position { get; set; }
        public string Location { get; set; }
        public string Operator { get; set; }
        public DateTime? LastScannedDate { get; set; }

        /// <summary>
        /// True exactly when ApprovalDate has a value, so clearing the date is the only way to make
        /// the pack unapproved.
        /// </summary>
        public bool IsApproved
        {
            get { return this.ApprovalDate.HasValue; }
        }

        public int ImagesAssignedCount { get; set; }

        /// <summary>
        /// The Is...Assigned flags test for a count above zero, and the HasMulti... flags test for
        /// a count above one. For example, ImagesAssignedCount of 1 gives IsImageAssigned true and
        /// HasMultiImage false, and a count of 2 makes both true.
        /// </summary>
        public bool IsImageAssigned
        {
            get { return this.ImagesAssignedCount > 0; }
        }

        public bool HasMultiImage
        {
            get { return this.ImagesAssignedCount > 1; }
        }

        public int DocumentsAssignedCount { get; set; }

        public bool IsDocumentAssigned
        {
            get { return this.DocumentsAssignedCount > 0; }
        }

        public bool HasMultiDoc
        {
            get { return this.DocumentsAssignedCount > 1; }
        }

        public int VideosAssignedCount { get; set; }

        public bool IsVideoAssigned
        {
            get { return this.VideosAssignedCount > 0; }
        }

        public bool HasMultiVideo
        {
            get { return this.VideosAssignedCount > 1; }
        }
    }
}

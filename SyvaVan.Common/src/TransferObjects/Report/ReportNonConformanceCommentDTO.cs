/*
 * Extends the pack detail report row with one non-conformance comment: its unique code, the reason
 * as both an id and text, the comment, its creator and time, and its type with a display order.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportNonConformanceCommentDTO : ReportPackDetailDTO
    {
        #region Properties
        public string NonConformUniqueCode { get; set; }
        public Guid NonConformReasonId { get; set; }
        public string NonConformReason { get; set; }

        public string Comment { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreateOperatorName { get; set; }
        public string CommentType { get; set; }
        public int CommentTypeDisplayOrder { get; set; }
        #endregion
    }
}

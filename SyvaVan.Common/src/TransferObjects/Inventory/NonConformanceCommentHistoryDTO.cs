/*
 * Holds one comment from the history of a pack non-conformance, with the pack and non-conformance
 * codes, who wrote it and when, and its type.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformanceCommentHistoryDTO : TransferObject
    {
        public Guid PackNonConformanceId { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackDescription { get; set; }
        public string NCUniqueCode { get; set; }
        public bool IsAdHoc { get; set; }
        public string Comment { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreateOperatorName { get; set; }
        /// <summary>
        /// The type is carried twice: as this enum value and as the CommentTypeDescription text.
        /// </summary>
        public CommentTypeEnum CommentType { get; set; }
        public string CommentTypeDescription { get; set; }
    }

}

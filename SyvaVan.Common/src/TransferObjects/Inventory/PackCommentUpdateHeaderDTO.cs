/*
 * Holds one pack comment row: the pack detail it belongs to, its active state, the pack codes and
 * description, the comment text and number, and the label and checklist flags.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackCommentUpdateHeaderDTO : TransferObject
    {
        public Guid PackDetailId { get; set; }
        public bool IsActive { get; set; }
        public string PackDescription { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string CommentText { get; set; }
        public int CommentNumber { get; set; }
        /// <summary>
        /// Plain bools here, unlike the nullable IsLabel and IsCheckList on
        /// PackCommentUpdateFullDTO.
        /// </summary>
        public bool IsLabel { get; set; }
        public bool IsCheckList { get; set; }
    }
}

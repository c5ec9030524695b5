/*
 * Carries one update to a set of pack comments: which comments, whether only to deactivate them or
 * to make a new version, who asked for and who made the change and why, and the new text and
 * flags.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackCommentUpdateFullDTO : TransferObject
    {
        /// <summary>
        /// Maps each comment id, as the key, to its pack detail id, so a comment id can appear only
        /// once.
        /// </summary>
        public Dictionary<Guid, Guid> CommentIdWithPackDetailId { get; set; }
        public bool IsDeactivationOnly { get; set; }
        public bool IsNewVersionRequired { get; set; }
        public string ChangeRequestedBy { get; set; }
        public string ChangeImplementedBy { get; set; }
        public string ChangeReason { get; set; }
        public string CommentText { get; set; }
        public bool? IsCheckList { get; set; }
        public bool? IsLabel { get; set; }
    }
}

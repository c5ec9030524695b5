/*
 * Filters paged lists of pack comment updates by comment text, with an option to include inactive
 * ones.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackCommentUpdateFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns true for every instance of this filter.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }
        public bool IncludeInactive { get; set; }
        public string CommentText { get; set; }
    }
}

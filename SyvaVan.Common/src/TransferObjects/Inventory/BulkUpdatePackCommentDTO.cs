using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// A nullable field that stays null means "leave that field as it is" during a bulk update.
    /// </summary>
    public sealed class BulkUpdatePackCommentDTO : PackCommentDTO
    {
        /*NOTE: If not editing, value will not be included in calls to API, and will only contain default values.*/

        /*Editable in Bulk update*/
        public int? Index { get; set; }
        /// <summary>
        /// Null leaves the flag unchanged, while false clears it.
        /// </summary>
        public bool? IsLabel { get; set; }
        public bool? IsCheckList { get; set; }
        /// <summary>
        /// Null leaves the text unchanged, which is not the same as an empty string.
        /// </summary>
        public string Text { get; set; }
    }
}

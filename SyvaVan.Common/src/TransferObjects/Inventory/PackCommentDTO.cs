/*
 * Holds one comment's text, its Index position, and two flags that mark it as a label or a
 * checklist entry.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.Enums;

    public class PackCommentDTO : TransferObject
    {
        public int Index { get; set; }
        public bool IsLabel { get; set; }
        public bool IsCheckList { get; set; }
        public string Text { get; set; }
    }
}

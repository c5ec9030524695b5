/*
 * Holds the header data of a pack image. It has the same fields as PackImageDTO except the picture
 * bytes and the resize flag, and adds the pack's unique code, user code and description.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackImageHeaderDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
        public string ImageName { get; set; }
        public string ImageType { get; set; }
        public string ImageNote { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string OriginalImageName { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsDefault { get; set; }
        public bool IsChecklist { get; set; }
        public bool PrintWithChecklist { get; set; }
    }
}

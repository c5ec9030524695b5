/*
 * Describes one document attached to a pack: the pack's codes and description, the document name,
 * type, note and original file name, its dates and title, and the default and checklist flags.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackDocumentDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Plain DocumentTypeEnum here, while BulkUpdatePackDocumentDTO holds a nullable one.
        /// </summary>
        public DocumentTypeEnum DocumentType { get; set; }
        public string DocumentNote { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string OriginalDocumentName { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsDefault { get; set; }
        public bool IsChecklist { get; set; }
        /// <summary>
        /// Kept apart from IsChecklist, so each flag can be set on its own.
        /// </summary>
        public bool PrintWithChecklist { get; set; }
        public string Title { get; set; }
    }
}

/*
 * Describes one document attached to a stock item: the stock code and description, the document
 * name, type, note and original file name, its dates, the default flag and the title.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockDocumentDTO : TransferObject
    {
        public Guid StockId { get; set; }
        public string StockCode { get; set; }
        public string StockDescription { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Unlike PackDocumentDTO, this class has no checklist flags.
        /// </summary>
        public DocumentTypeEnum DocumentType{ get; set; }
        public string DocumentNote { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string OriginalDocumentName { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsDefault { get; set; }
        public string Title { get; set; }
    }
}

/*
 * Holds the criteria for searching stock documents by one stock id or a list of them, the stock
 * code and description, the title and the document type.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockDocumentFilterDTO : FilterTransferObject
    {
        public Guid? StockId { get; set; }
        public List<Guid> StockIds { get; set; }
        public string StockCode { get; set; }
        public string StockDescription { get; set; }
        public string Title { get; set; }
        public DocumentTypeEnum? DocumentType { get; set; }
    }
}

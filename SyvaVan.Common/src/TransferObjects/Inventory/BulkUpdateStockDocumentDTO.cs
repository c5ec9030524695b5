/*
 * Pairs a list of stock document ids with one set of document fields and the file bytes. The
 * nullable DocumentType and IsDefault can be left null instead of forcing a value.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class BulkUpdateStockDocumentDTO : TransferObject
    {
        public List<Guid> StockDocumentIds { get; set; }

        public string Title { get; set; }

        public string DocumentName { get; set; }

        public DocumentTypeEnum? DocumentType { get; set; }

        public string DocumentNote { get; set; }

        public string OriginalDocumentName { get; set; }

        public bool? IsDefault { get; set; }

        /// <summary>
        /// Raw file content; nothing here checks its size or format.
        /// </summary>
        public byte[] DocumentStream { get; set; }
    }
}

/*
 * Carries one bulk edit for several pack documents: the list of document ids to change, plus the
 * new title, name, type, note, original name, default flag and file bytes.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class BulkUpdatePackDocumentDTO : TransferObject
    {
        public List<Guid> PackDocumentIds { get; set; }
        public string Title { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Nullable, so a request can leave the document type unset.
        /// </summary>
        public Nullable<DocumentTypeEnum> DocumentType { get; set; }
        public string DocumentNote { get; set; }
        public string OriginalDocumentName { get; set; }
        public Nullable<bool> IsDefault { get; set; }
        public byte[] DocumentStream { get; set; }
    }
}

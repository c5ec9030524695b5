/*
 * Holds the criteria for searching pack documents: one pack id or a list of them, the pack codes
 * and description, the title and the document type.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackDocumentFilterDTO : FilterTransferObject
    {
        public Guid? PackId { get; set; }
        /// <summary>
        /// Not initialised here, so it is null until assigned.
        /// </summary>
        public List<Guid> PackIds { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Nullable, so the type can be left unset.
        /// </summary>
        public DocumentTypeEnum? DocumentType { get; set; }
    }
}

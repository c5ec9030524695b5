using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries the document information.
    /// </summary>
    public class DocumentSaveDTO : VersionedObject {
        /// <summary>
        /// This is the document byte array of the original document file.
        /// </summary>
        public byte[] OldDocumentStream { get; set; }
        /// <summary>
        /// This is the name of the original document file.
        /// </summary>
        public string OldDocumentName { get; set; }
        /// <summary>
        /// This is the original Document id if the document is already created
        /// </summary>
        public Guid OldDocumentID { get; set; }
        /// <summary>
        /// This is the document byte array of the new document file.
        /// </summary>
        public byte[] DocumentStream { get; set; }
        /// <summary>
        /// This is the name of the new document.
        /// </summary>
        public string DocumentName { get; set; }
        /// <summary>
        /// This is the note of the new document.
        /// </summary>
        public string DocumentNotes { get; set; }
        /// <summary>
        /// This is the list of StockIds to be saved
        /// </summary>
        public List<Guid> TrayIDList { get; set; }
        /// <summary>
        /// This is the same with the id if the pack is already created
        /// </summary>
        public Guid DocumentID { get; set; }
        /// <summary>
        /// This is the document type of the document to be saved. It is mostly suggested to be a Word or Pdf file.
        /// </summary>
        public DocumentTypeEnum NewDocumentType { get; set; }
        /// <summary>
        /// This is the file extension of the original document file.
        /// </summary>
        public string OldDocumentExtensionType { get; set; }
        /// <summary>
        /// This is the document has been marked as default document for the pack or packs
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsDefault { get; set; }
        /// <summary>
        /// This is the document has been marked as a checklist document for the transfer point
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsChecklist { get; set; }
        /// <summary>
        /// This is the document has been marked as a checklist document for the transfer point
        /// </summary>
        /// <seealso cref="bool"/>
        public bool PrintWithChecklist { get; set; }
        /// <summary>
        /// This is the document title of the document 
        /// </summary>
        /// <seealso cref="string"/>
        public string DocumentTitle { get; set; }

    }
}

/*
 * Wraps a despatch invoice with what printing it needs: the printer and copy count, operator and
 * site text, creation date, invoice type and barcode image.
 */
using System;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object with full details about the Invoice
    /// </summary>
    public sealed class DespatchInvoiceFullDTO : TransferObject
    {
        #region Public Properties
        public string SelectedPrinter { get; set; }
        public int NoOfCopies { get; set; }
        public string OperatorName { get; set; }
        public string SiteDescription { get; set; }
        public string SiteAddress { get; set; }
        /// <summary>
        /// This field is not nullable, so it reads as DateTime.MinValue when left unset.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public string InvoiceType { get; set; }
        public byte[] InvoiceBarcodeImage { get; set; }
        public DespatchInvoiceDTO DespatchInvoice { get; set; }
        #endregion
    }
}

/*
 * Bundles a transfer with what its printout shows: operator name, site description and address,
 * creation date, sending and destination point names, and a barcode image as bytes.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferPrintDTO : TransferObject
    {
        public TransferDTO Transfer { get; set; }
        public string OperatorName { get; set; }
        public string SiteDescription { get; set; }
        public string SiteAddress { get; set; }
        public DateTime CreationDate { get; set; }
        public string SendTransferPointName { get; set; }
        public string DestinationTransferPointName { get; set; }
        public byte[] PrintBarcodeImage { get; set; }
    }
}

/*
 * Carries a stock item's codes and description with a barcode image as raw bytes and a
 * one-character Group value.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportStockBarcodeDTO : TransferObject
    {
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String Description { get; set; }

        public Byte[] BarcodeImage { get; set; }
        public char Group { get; set; }
    }
}

/*
 * Carries a barcode image as bytes along with a unique code, name and type.
 */
#region

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class PrintBarcodeDTO : TransferObject
    {
        public byte[] Barcode { get; set; }
        public string UniqueCode { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}

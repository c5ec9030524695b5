/*
 * Carries one pack image as raw bytes for printing.
 */
#region

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class PackImagePrintDTO : TransferObject
    {
        public byte[] PackImage { get; set; }
    }
}

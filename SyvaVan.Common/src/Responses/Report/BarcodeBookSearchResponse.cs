using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged list of the barcodes to print in a barcode book.
    /// </summary>
    public sealed class BarcodeBookSearchResponse : SearchEntityResponse<ReportBarcodeDTO>
    {
    }
}

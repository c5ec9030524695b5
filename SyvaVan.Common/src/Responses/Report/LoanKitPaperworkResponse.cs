using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning the data printed on the paperwork of a loan kit.
    /// </summary>
    public sealed class LoanKitPaperworkResponse : EntityResponse<LoanKitPaperworkDataSourceDTO>
    {
    }
}

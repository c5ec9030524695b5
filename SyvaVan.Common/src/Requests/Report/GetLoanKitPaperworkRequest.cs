namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Get.
    /// </summary>
    public sealed class GetLoanKitPaperworkRequest : GetEntityRequest
    {
    }
}

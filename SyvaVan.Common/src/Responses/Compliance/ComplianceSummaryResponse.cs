/*
 * Carries a single ComplianceSummaryDTO in ComplianceSummary on a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Compliance
{
    using SyvaVan.Common.TransferObjects.Compliance;

    public sealed class ComplianceSummaryResponse : CustomResponse
    {
        public ComplianceSummaryDTO ComplianceSummary { get; set; }
    }
}

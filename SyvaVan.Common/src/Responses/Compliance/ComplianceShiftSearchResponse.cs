/*
 * Derives from SearchEntityResponse with ComplianceShiftHeaderDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Compliance
{
    using SyvaVan.Common.TransferObjects.Compliance;

    public sealed class ComplianceShiftSearchResponse : SearchEntityResponse<ComplianceShiftHeaderDTO>
    {
    }
}

/*
 * Carries a ComplianceShiftFullDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.Compliance
{
    using SyvaVan.Common.TransferObjects.Compliance;

    public sealed class ComplianceShiftResponse : EntityResponse<ComplianceShiftFullDTO>
    {
    }
}

/*
 * Derives from SearchEntityResponse with CompliancePackDTO items and adds no members.
 */
namespace SyvaVan.Common.Responses.Compliance
{
    using SyvaVan.Common.TransferObjects.Compliance;

    public sealed class CompliancePackSearchResponse : SearchEntityResponse<CompliancePackDTO>
    {
    }
}

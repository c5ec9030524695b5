using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Contains request information to search for a set of Compliance shifts
    /// </summary>
    public sealed class SearchComplianceShiftRequest: SearchEntityRequest<ComplianceShiftFilterDTO>
    {
    }
}

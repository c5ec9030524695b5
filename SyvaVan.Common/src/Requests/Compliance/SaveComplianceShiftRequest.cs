using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Contains request information for saving a Compliance Shift
    /// </summary>
    public sealed class SaveComplianceShiftRequest: SaveEntityRequest<ComplianceShiftFullDTO>
    {
        
    }
}

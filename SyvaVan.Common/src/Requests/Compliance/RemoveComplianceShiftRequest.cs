namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Contains request information to clear to remove Compliance Shift
    /// </summary>
    public sealed class RemoveComplianceShiftRequest: RemoveEntityRequest
    {
 
    }
}

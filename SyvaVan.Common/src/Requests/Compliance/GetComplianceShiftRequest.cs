namespace SyvaVan.Common.Requests.Compliance
{
    /// <summary>
    /// Contains request information to get a single Compliance Shift
    /// </summary>
    public sealed class GetComplianceShiftRequest : GetEntityRequest { }
}

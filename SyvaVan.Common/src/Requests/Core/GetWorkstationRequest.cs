namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single Workstation
    /// </summary>
    public sealed class GetWorkstationRequest : GetEntityRequest { }
}

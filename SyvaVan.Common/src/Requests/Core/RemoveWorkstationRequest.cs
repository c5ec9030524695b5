namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to remove Workstation
    /// </summary>
    public sealed class RemoveWorkstationRequest: RemoveEntityRequest
    {
 
    }
}

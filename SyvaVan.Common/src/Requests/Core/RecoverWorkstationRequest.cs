namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to recover Workstation
    /// </summary>
    public sealed class RecoverWorkstationRequest : RecoverEntityRequest
    {
    }
}

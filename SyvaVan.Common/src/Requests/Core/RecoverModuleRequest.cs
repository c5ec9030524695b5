namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to recover Module
    /// </summary>
    public sealed class RecoverModuleRequest : RecoverEntityRequest
    {
    }
}

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to recover Login
    /// </summary>
    public sealed class RecoverLoginRequest : RecoverEntityRequest
    {
    }
}

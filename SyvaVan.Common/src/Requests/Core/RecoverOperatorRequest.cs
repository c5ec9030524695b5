namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to recover Operator
    /// </summary>
    public sealed class RecoverOperatorRequest : RecoverEntityRequest
    {
    }
}

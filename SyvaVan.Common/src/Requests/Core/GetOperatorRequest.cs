namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single Operator
    /// </summary>
    public sealed class GetOperatorRequest : GetEntityRequest { }
}

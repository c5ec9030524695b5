namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all Operators
    /// </summary>
    public sealed class GetAllOperatorRequest : GetEntityListRequest { }
}

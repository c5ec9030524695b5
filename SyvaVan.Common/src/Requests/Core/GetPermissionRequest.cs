namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single Permission
    /// </summary>
    public sealed class GetPermissionRequest : GetEntityRequest { }
}

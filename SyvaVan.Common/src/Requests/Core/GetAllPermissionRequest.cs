namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all Permissions
    /// </summary>
    public sealed class GetAllPermissionRequest : GetEntityListRequest { }
}

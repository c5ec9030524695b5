namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single Change Password
    /// </summary>
    public sealed class GetPasswordForChangeRequest : GetEntityRequest
    {
    }
}

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to remove Module
    /// </summary>
    public sealed class RemoveModuleRequest : RemoveEntityRequest
    {
 
    }
}

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the Out of service reason that were previously used
    /// </summary>
    public sealed class GetAllOutOfServiceReasonsUsedRequest : CustomRequest
    {


    }
}

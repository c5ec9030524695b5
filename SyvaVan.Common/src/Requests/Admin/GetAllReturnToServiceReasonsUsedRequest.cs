namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the Return from service reason that were previously used
    /// </summary>
    public sealed class GetAllReturnToServiceReasonsUsedRequest : CustomRequest
    {
    }
}

/*
 * Request with no members beyond those CustomRequest supplies; only its type distinguishes it.
 */
namespace SyvaVan.Common.Requests.External
{
    public sealed class GetAllProfileListRequest : CustomRequest
    {
    }
}

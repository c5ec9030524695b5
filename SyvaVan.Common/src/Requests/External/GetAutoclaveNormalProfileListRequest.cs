/*
 * Request declaring no members of its own; its type alone tells it apart.
 */
namespace SyvaVan.Common.Requests.External
{
    public sealed class GetAutoclaveNormalProfileListRequest : CustomRequest
    {
    }
}

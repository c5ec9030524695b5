/*
 * Binds SearchEntityRequest to GTINAssignFilterDTO as its type argument, adding no members.
 */
namespace SyvaVan.Common.Requests.Admin
{
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class SearchGTINAssignRequest : SearchEntityRequest<GTINAssignFilterDTO>
    {
    }
}

/*
 * A memberless GetEntityRequest subtype, declared without a client response caching attribute.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetPackItemHeaderRequest : GetEntityRequest { }
}

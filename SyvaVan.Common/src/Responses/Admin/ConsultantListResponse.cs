/*
 * List response typed to ConsultantListDTO, adding nothing beyond the generic list base.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ConsultantListResponse : EntityListResponse<ConsultantListDTO>
    {
    }
}

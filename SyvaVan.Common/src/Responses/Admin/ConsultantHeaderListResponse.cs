/*
 * List response typed to ConsultantHeaderDTO, adding nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ConsultantHeaderListResponse : EntityListResponse<ConsultantHeaderDTO>
    {
    }
}

/*
 * Single-entity response typed to GTINAssignFullDTO, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GTINAssignResponse : EntityResponse<GTINAssignFullDTO>
    {
    }
}

/*
 * Single-entity response carrying a TheatreItemGroupDTO, adding nothing beyond the base.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TheatreItemGroupResponse : EntityResponse<TheatreItemGroupDTO>
    {
    }
}

/*
 * Single-entity response carrying a MachineCycleDetailDTO, with an empty body adding no members.
 */
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MachineCycleDetailResponse : EntityResponse<MachineCycleDetailDTO>
    {      
    }
}

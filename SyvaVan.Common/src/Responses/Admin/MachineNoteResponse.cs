/*
 * Single-entity response typed to MachineNoteFullDTO, adding nothing beyond the base.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MachineNoteResponse : EntityResponse<MachineNoteFullDTO>
    {
    }
}

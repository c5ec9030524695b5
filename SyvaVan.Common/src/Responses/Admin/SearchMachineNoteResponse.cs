/*
 * Search response that returns MachineNoteHeaderDTO rows and adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SearchMachineNoteResponse : SearchEntityResponse<MachineNoteHeaderDTO>
    {
    }
}

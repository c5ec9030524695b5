/*
 * Sealed response that adds nothing to CustomResponse, so only the base members are sent.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class AdditionalMachineNoteResponse : CustomResponse
    {
    }
}

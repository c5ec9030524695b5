/*
 * EntityResponse over ModuleLicenceDTO, the same payload GetModuleLicenceResponse uses.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SaveModuleLicenceResponse : EntityResponse<ModuleLicenceDTO>
    {
    }
}

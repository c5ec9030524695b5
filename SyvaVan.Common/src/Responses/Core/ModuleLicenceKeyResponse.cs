/*
 * EntityResponse over ModuleLicenceRequestDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ModuleLicenceKeyResponse : EntityResponse<ModuleLicenceRequestDTO>
    {
    }
}

/*
 * EntityResponse over ModuleLicenceDTO, shared with SaveModuleLicenceResponse and
 * SearchModuleLicencesResponse.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class GetModuleLicenceResponse : EntityResponse<ModuleLicenceDTO>
    {
    }
}

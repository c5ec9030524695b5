/*
 * Search response whose rows are ModuleLicenceDTO rather than a header type.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SearchModuleLicencesResponse : SearchEntityResponse<ModuleLicenceDTO>
    {

    }
}

/*
 * Sealed SearchEntityRequest filtered by a LicenceFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchLicenceRequest: SearchEntityRequest<LicenceFilterDTO>
    { }
}

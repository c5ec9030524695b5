/*
 * Sealed SearchEntityRequest filtered by an ExternalServiceFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchExternalServiceRequest: SearchEntityRequest<ExternalServiceFilterDTO>
    { }
}

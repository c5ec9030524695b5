/*
 * Sealed SaveEntityRequest carrying an ExternalServiceFullDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveExternalServiceRequest: SaveEntityRequest<ExternalServiceFullDTO>
    { }
}

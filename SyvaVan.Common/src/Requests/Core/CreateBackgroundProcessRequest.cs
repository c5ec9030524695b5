/*
 * Sealed SaveEntityRequest carrying a BackgroundProcessDTO as its payload, with no further
 * members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class CreateBackgroundProcessRequest: SaveEntityRequest<BackgroundProcessDTO>
    {}
}

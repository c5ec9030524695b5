/*
 * Sealed save request carrying one TheatreProductDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreProductRequest : SaveEntityRequest<TheatreProductDTO> { }
}

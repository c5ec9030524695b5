/*
 * Sealed save request carrying one TheatreFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreRequest : SaveEntityRequest<TheatreFullDTO> { }
}

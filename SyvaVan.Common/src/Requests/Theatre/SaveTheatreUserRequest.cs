/*
 * Sealed save request carrying one TheatreUserFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreUserRequest : SaveEntityRequest<TheatreUserFullDTO> { }
}

/*
 * Sealed save request carrying one TheatreGroupFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreGroupRequest : SaveEntityRequest<TheatreGroupFullDTO> { }
}

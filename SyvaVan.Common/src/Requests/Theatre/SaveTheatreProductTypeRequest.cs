/*
 * Sealed save request carrying one TheatreProductTypeFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;


namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreProductTypeRequest : SaveEntityRequest<TheatreProductTypeFullDTO> { }
}

/*
 * Sealed request deriving from RecoverEntityRequest; it adds no members and is dispatched by type.
 */
using SyvaVan.Common.TransferObjects.Admin;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class ActivateTheatreProductTypeRequest : RecoverEntityRequest { }
}

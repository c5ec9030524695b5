/*
 * Sealed request deriving from RecoverEntityRequest; it adds no members and is dispatched by type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class ActivateTheatreGroupRequest : RecoverEntityRequest { }
}

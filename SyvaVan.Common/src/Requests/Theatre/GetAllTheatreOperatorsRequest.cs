/*
 * Sealed request deriving from GetEntityRequest rather than a list base, with no members.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetAllTheatreOperatorsRequest : GetEntityRequest { }
}

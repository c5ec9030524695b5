/*
 * Custom request carrying a single TheatreBedsideCleanDTO to save; the property is null until set.
 */
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreBedsideCleanRequest : CustomRequest
    {
        public TheatreBedsideCleanDTO BedsideClean { get; set; }
    }
}

/*
 * Filters theatre groups by name, with IncludeInactive choosing whether inactive groups are
 * included.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreGroupFilterDTO : FilterTransferObject
    {
        public string Name { get; set; }
        public bool IncludeInactive { get; set; }
    }
}

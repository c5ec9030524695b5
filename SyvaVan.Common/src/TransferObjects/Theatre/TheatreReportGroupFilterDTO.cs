/*
 * Filters report groups by name, with IncludeInactive choosing whether inactive ones are included.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreReportGroupFilterDTO : FilterTransferObject
    {
        public string Name { get; set; }
        public bool IncludeInactive { get; set; }
    }
}

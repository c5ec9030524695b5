/*
 * Filters theatre users by name, with IncludeInactive choosing whether inactive users are
 * included.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreUserFilterDTO : FilterTransferObject
    {
        public string Name { get; set; }
        public bool IncludeInactive { get; set; }
    }
}

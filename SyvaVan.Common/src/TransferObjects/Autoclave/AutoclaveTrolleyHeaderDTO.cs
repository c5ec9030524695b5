/*
 * Adds display text for site and status, plus an optional display order, to the base trolley.
 */
namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveTrolleyHeaderDTO : AutoclaveTrolleyDTO
    {
        public string SiteLocation { get; set; }
        public string StatusDescr { get; set; }

        public int? DisplayOrder { get; set; }
    }
}

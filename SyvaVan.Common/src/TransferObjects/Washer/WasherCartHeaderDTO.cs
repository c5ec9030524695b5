/*
 * Washer cart row for lists, adding site name, status text and an optional display order.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{

    public sealed class WasherCartHeaderDTO : WasherCartDTO
    {
        public string SiteLocation { get; set; }

        public string StatusDescr { get; set; }
        public int? DisplayOrder { get; set; }
    }
}

/*
 * Filter for finding packs to set for checking. Every criterion is optional: statuses, quick-find
 * text, trackability, ExcludeNvalneNixable and a cross-site switch.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using SyvaVan.Common.Enums;

    public sealed class SetCheckingPackFilterDTO : FilterTransferObject
    {
        public TrackedEntityStatusEnum[] PackStatus { get; set; }

        public string QuickFind { get; set; }

        public bool? IsTrackable { get; set; }

        public bool? ExcludeNvalneNixable { get; set; }

        public bool? SearchAllSites { get; set; }
    }
}

/*
 * Holds a pack item header description with its usage count overall and its usage count for a
 * site.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackItemHeaderHeaderDTO : VersionedObject
    {
        public string Description { get; set; }
        /// <summary>
        /// The counts are held as long values.
        /// </summary>
        public long UsageCount { get; set; }
        public long UsageForSiteCount { get; set; }
    }
}

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class NvalneNixablePackHeaderDTO :NvalneNixablePackDTO
    {
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public string Washer { get; set; }
        public string Autoclave { get; set; }
        /// <summary>
        /// Null when the pack has not been through a cycle.
        /// </summary>
        public int? CycleNo { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public string StatusName { get; set; }
        /// <summary>
        /// Type of the thing the pack sits in; ParentName is null when there is no parent.
        /// </summary>
        public TrackedEntityTypeEnum? ParentType { get; set; }
        public string ParentName { get; set; }
        public string SiteShortCode { get; set; }
        public LookupNameEnum? PackType { get; set; }

        /// <summary>
        /// The latest lot number that the pack belongs to. Will be 0 if there is no lot
        /// </summary>
        public int CurrentLot { get; set; }
    }
}

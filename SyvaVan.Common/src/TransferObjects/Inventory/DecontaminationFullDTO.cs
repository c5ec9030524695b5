/*
 * Adds display text to a decontamination record: site and repair location names and addresses, a
 * telephone number, pack item type, GIAI, manufacturer, model and serial number, and the
 * contamination types.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class DecontaminationFullDTO : DecontaminationDTO
    {
        public string SiteLocationName { get; set; }
        public string SiteLocationAddress { get; set; }
        public string TelNumber { get; set; }
        public string RepairServiceLocationName { get; set; }
        public string RepairServiceLocationAddress { get; set; }
        public string PackItemType { get; set; }
        public string PackGIAI { get; set; }
        public string Manufacturer { get; set; }
        public string ModelNo { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// A single string, unlike the ContaminationTypeIds list on the base.
        /// </summary>
        public string ContaminationTypes { get; set; }
    }
}

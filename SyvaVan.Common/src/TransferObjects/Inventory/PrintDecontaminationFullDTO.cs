/*
 * Extends a decontamination record with the text for a printed form: site and repair location
 * details, the pack's codes and description, manufacturer details, symbol strings for the yes, no
 * and not-known answers, wash and autoclave summaries, contamination types, and the form name,
 * revision and comment.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PrintDecontaminationFullDTO : DecontaminationDTO
    {
        public string SiteLocationName { get; set; }
        public string SiteLocationAddress { get; set; }
        public string TelNumber { get; set; }
        public string RepairServiceLocationName { get; set; }
        public string RepairServiceLocationAddress { get; set; }
        public string PackItemType { get; set; }
        public string PackUserCode { get; set; }
        public string PackGIAI { get; set; }
        public string PackDescription { get; set; }
        public string Manufacturer { get; set; }
        public string ModelNo { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// There are three symbol strings per question, since the base's IsContaminated and
        /// IsDecontaminated are nullable and so have three states.
        /// </summary>
        public string IsContaminatedSymbol { get; set; }
        public string IsNotContaminatedSymbol { get; set; }
        public string IsContaminateNotKnowSymbol { get; set; }
        public bool IsContaminatedReasonEnabled { get; set; }
        public string IsDecontaminatedSymbol { get; set; }
        public string IsNotDecontaminatedSymbol { get; set; }
        public string IsDecontaminateNotKnowSymbol { get; set; }
        /// <summary>
        /// The wash and autoclave details are single strings here, while the base holds separate
        /// date, cycle and name fields.
        /// </summary>
        public string WashDetails { get; set; }
        public string AutoclaveDetails { get; set; }
        public string VersionNumber { get; set; }
        public string ContaminationTypeDesc { get; set; }
        public string DeconFormName { get; set; }
        public string DeconRevision { get; set; }
        public string DeconConformComment { get; set; }
    }
}

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the IAP Packing Report
    /// </summary>
    public sealed class ReportIAPPackingDTO : ReportPackDetailDTO
    {
        /// <summary>
        /// The description of the Pack's Pack Category
        /// </summary>
        public string PackCategory { get; set; }
    }
}

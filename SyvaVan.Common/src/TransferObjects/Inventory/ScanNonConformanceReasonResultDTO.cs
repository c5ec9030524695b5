/*
 * Result of scanning a non-conformance reason. It holds a scan status, the matched reason header,
 * and separate information and warning strings.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class ScanNonConformanceReasonResultDTO : TransferObject
    {
        #region Properties

        public ScanStatusEnum Status { get; set; }

        public NonConformanceReasonHeaderDTO NonConformanceReason { get; set; }

        public string Information { get; set; }

        public string Warning { get; set; }

        #endregion
    }
}

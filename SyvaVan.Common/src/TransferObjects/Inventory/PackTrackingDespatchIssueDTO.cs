/*
 * Describes one pack scanned for despatch or issue. It holds ids, lot, quantity, codes, weight,
 * alert and read-only flags, the default transfer point, an optional default cost centre, and an
 * optional despatch transfer point.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class PackTrackingDespatchIssueDTO : TransferObject
    {
        #region Properties

        public Guid PackDetailId { get; set; }

        public Guid PackId { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public int Quantity { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public bool IsAlertAssigned { get; set; }

        public DateTime? DateTimeLoaded { get; set; }

        public decimal PackWeight { get; set; }

        public bool IsReadOnly { get; set; }

        public string DefaultTransferPointName { get; set; }

        /// <summary>
        /// Non-nullable, so it holds Guid.Empty when unset. The cost centre id and the despatch
        /// transfer point id are nullable instead.
        /// </summary>
        public Guid DefaultTransferPointId { get; set; }

        public Guid? DefaultCostCentreId { get; set; }

        public string DespatchTransferPointName { get; set; }

        public Guid? DespatchTransferPointId { get; set; }

        #endregion
    }
}

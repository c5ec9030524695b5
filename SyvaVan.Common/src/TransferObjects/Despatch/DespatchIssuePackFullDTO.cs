using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object with full details about the Despatch Issue state
    /// </summary>
    public sealed class DespatchIssuePackFullDTO : DespatchIssuePackDTO
    {
        #region Public Properties

        /// <summary>
        /// Pack tracking record and target transfer point name added on top of the base issue
        /// details. NewRecord marks a row created during this issue.
        /// </summary>
        public PackTrackingDespatchIssueDTO PackTracking { get; set; }

        public string IssueToTransferPointName { get; set; }

        public bool NewRecord { get; set; }

        #endregion
    }
}

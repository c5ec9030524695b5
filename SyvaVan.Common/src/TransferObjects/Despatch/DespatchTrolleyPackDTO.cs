/*
 * A versioned trolley load that holds its name, code, weight limit, loading module, optional
 * current and locked transfer points, the transfer points it may be despatched to, and the packs
 * on it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Trolley Pack Table
    /// </summary>
    public sealed class DespatchTrolleyPackDTO : VersionedObject
    {
        #region Public Properties

        public string DespatchTrolleyName { get; set; }

        public string DespatchTrolleyCode { get; set; }

        /// <summary>
        /// Unlike the nullable limit on the trolley base type, this field reads as 0 when unset.
        /// Nothing here checks pack weights against it.
        /// </summary>
        public decimal MaximumWeight { get; set; }

        public ModuleEnum LoadingModule { get; set; }

        public bool IsTransferPointPreSet { get; set; }

        public Guid? TrolleyTransferPointId { get; set; }

        public string TrolleyTransferPointName { get; set; }

        public Guid? TrolleyLockedTransferPointId { get; set; }

        public List<ForeignKeyItem> AllowedDespatchTransferPoints { get; set; }

        public List<PackTrackingDespatchIssueDTO> Packs { get; set; }

        #endregion

    }
}

/*
 * Carries a trolley being loaded for despatch transport: its packs, transfer point, weights,
 * vehicle and several state flags. PackCount is derived from the Packs list and is not stored.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class DespatchTransportTrolleyDTO : TransferObject
    {
        #region [+Basic Properties]

        public string UniqueCode { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returns zero when Packs is null, so callers need no null check. With three packs it
        /// returns 3.
        /// </summary>
        public int PackCount
        {
            get
            {
                return this.Packs != null ? this.Packs.Count : 0;
            }
        }

        public decimal TotalWeight { get; set; }

        public decimal TrolleyWeight { get; set; }
        #endregion

        #region [+References]

        public List<DespatchIssuePackFullDTO> Packs { get; set; }

        public ForeignKeyItem TransferPoint { get; set; }
        #endregion

        #region [+States]
        public bool IsEmptyTrolley { get; set; }

        /// <summary>
        /// Kept apart from Packs; nothing here removes these ids from Packs.
        /// </summary>
        public List<Guid> ExcludedPackIds { get; set; }

        public Guid VehicleId { get; set; }

        public bool IsTransferPointPreSet { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsNew { get; set; }

        public bool IsAlreadyLoaded { get; set; }

        public TrackedEntityStatusEnum? PreviousStatus { get; set; }

        #endregion
    }
}

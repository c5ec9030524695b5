using System;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object with the details about Despatch Issue state
    /// Can be further extended from in useful cases
    /// </summary>
    public class DespatchIssuePackDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Transfer point the pack is issued to. Trolley is set, and AddedByTrolley is true, when
        /// the pack came in with a trolley.
        /// </summary>
        public Guid IssueTransferPointId { get; set; }

        public DateTime DateTimeLoaded { get; set; }

        public int LotNumber { get; set; }
     
        public int Quantity { get; set; }

        public Guid DefaultTransferPointId { get; set; }

        public bool IsTrackable { get; set; }

        public ForeignKeyItem Trolley { get; set; }

        public bool AddedByTrolley { get; set; }

        #endregion
    }
}

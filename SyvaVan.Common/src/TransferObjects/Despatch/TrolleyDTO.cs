/*
 * An abstract base that the full and header trolley forms extend. It holds names and codes, an
 * optional transfer point, cost centre and weights, the tracked status and a count of active
 * sessions.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public abstract class TrolleyDTO : VersionedObject
    {
        #region Public Properties
        public string Description { get; set; }

        public string DisplayName { get; set; }

        public string UniqueCode { get; set; }

        public System.Guid? TransferPointId { get; set; }

        public System.Guid? CostCentreId { get; set; }

        public bool IsTransferPointPreSet { get; set; }

        public decimal? TrolleyWeight { get; set; }

        public decimal? MaximumWeight { get; set; }

        public string AltCode { get; set; }

        public TrackedEntityStatusEnum Status { get; set; }

        public int NoOfActiveSessions { get; set; }
        #endregion

        /// <summary>
        /// Builds a lookup item from the inherited Id and IsActive, using Description as its text.
        /// DisplayName, UniqueCode and the other fields are not carried over.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem()
        {
            return new ForeignKeyItem(Id, Description, IsActive);
        }

    }
}

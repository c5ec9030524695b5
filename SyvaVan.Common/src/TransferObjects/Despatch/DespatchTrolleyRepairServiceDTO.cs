using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the DEspatch Trolley Repair Services Table
    /// </summary>
    public class DespatchTrolleyRepairServiceDTO : TransferObject, ICloneable
    {
        #region Public Properties

        /// <summary>
        /// type of the repair service
        /// </summary>
        public RepairServiceTypeEnum Type { get; set; }

        /// <summary>
        /// the repair service location id
        /// </summary>
        public Guid RepairServiceLocationId { get; set; }

        /// <summary>
        /// reason for the trolley
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// DateTime the trolley is sent
        /// </summary>
        public DateTime SentDate { get; set; }

        /// <summary>
        /// the operator who sent the trolley
        /// </summary>
        public Guid SentOperatorId { get; set; }

        /// <summary>
        /// the date the trolley was returned
        /// </summary>
        public DateTime? ReturnDate { get; set; }

        /// <summary>
        /// the operator who returned the trolley
        /// </summary>
        public Guid ReturnOperatorId { get; set; }

        /// <summary>
        /// indicates whether the trolley need Supervisor override
        /// </summary>
        public bool? SupervisorOverride { get; set; }

        /// <summary>
        /// reason for the return of the trolley
        /// </summary>
        public string ReturnReason { get; set; }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The clone object.</returns>
        public object Clone()
        {
            // Copies every repair field into a new instance. Base TransferObject members such as
            // Id are not set here, so the clone keeps their default values. Any property added to
            // this class must also be added here, or clones will drop it.
            return new DespatchTrolleyRepairServiceDTO()
            {
                Type = this.Type,
                RepairServiceLocationId = this.RepairServiceLocationId,
                Reason = this.Reason,
                SentDate = this.SentDate,
                SentOperatorId = this.SentOperatorId,
                ReturnDate = this.ReturnDate,
                ReturnOperatorId = this.ReturnOperatorId,
                SupervisorOverride = this.SupervisorOverride,
                ReturnReason = this.ReturnReason

            };
        }
        #endregion
    }

    /// <summary>
    /// DTO object form the DEspatch Trolley Repair Services Header Table
    /// </summary>
    public sealed class DespatchTrolleyRepairServiceHeaderDTO : DespatchTrolleyRepairServiceDTO
    {

    }
}

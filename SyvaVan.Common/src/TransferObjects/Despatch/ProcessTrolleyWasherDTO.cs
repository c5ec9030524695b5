using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO from processing washer trolleys
    /// </summary>
    public sealed class ProcessTrolleyWasherDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// the chamber number the trolley is submitted to
        /// </summary>
        public int ChamberNumber { get; set; }

        /// <summary>
        /// The reason to reject a trolley
        /// </summary>
        public string ReasonText { get; set; }

        /// <summary>
        /// the unique id of the wash cycle
        /// </summary>
        public Guid CycleId { get; set; }

        /// <summary>
        /// Gets the parent entity trolley or pack id
        /// </summary>
        public Guid? ParentEntityId { get; set; }

        /// <summary>
        /// Gets the process type of the washer
        /// </summary>
        public PackProcessTypeEnum ProcessType { get; set; }

        /// <summary>
        /// Gets whether the washer with warnings has been acknowledged
        /// </summary>
        public bool HasAcknowledgedWarning { get; set; }
        #endregion
    }
}

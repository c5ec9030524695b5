/*
 * Holds the data shapes for the pack alerts grid. AlertUpdateHeaderDTO is one grid row per pack
 * detail. AlertUpdateFilterDTO always asks for paging and can include inactive alerts or match on
 * message text. AlertUpdateFullDTO is an update request that applies one alert definition, with
 * its change audit fields, triggers and display stages, to every alert in its dictionary.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;
    using FluentValidation;
    using SyvaVan.Common.Exceptions;

    /// <summary>
    /// Used in the Alerts Grid.
    /// </summary>
    public class AlertUpdateHeaderDTO : TransferObject
    {
        /// <summary>
        /// Non-nullable, so a row built without it holds Guid.Empty.
        /// </summary>
        public Guid PackDetailId { get; set; }
        public bool AlertIsActive { get; set; }
        public string AlertMessage { get; set; }
        public string PackDescription { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
    }

    /// <summary>
    /// Used in the Alerts Grid.
    /// </summary>
    public sealed class AlertUpdateFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Paging used in the Alert Grid.
        /// </summary>
        public override bool IsPagingRequired => true;

        /// <summary>
        /// Gets or sets a value indicating whether inactive alerts are included.
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Gets or sets MessageText.
        /// </summary>
        public string MessageText { get; set; }
    }

    /// <summary>
    /// Used in the Alerts Grid.
    /// </summary>
    public sealed class AlertUpdateFullDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Alert Update information.
        /// </summary>
        public Dictionary<Guid, Guid> AlertIdWithPackDetailId { get; set; }

        /// <summary>
        /// The audit strings below are plain settable values, and nothing here makes them required.
        /// </summary>
        public bool IsDeactivationOnly { get; set; }
        public bool IsNewVersionRequired { get; set; }
        public string ChangeRequestedBy { get; set; }
        public string ChangeImplementedBy { get; set; }
        public string ChangeReason { get; set; }

        public string Message { get; set; }
        /// <summary>
        /// The cycle counts are nullable, so a request can leave any of them unset. Nothing in this
        /// class gives null a default.
        /// </summary>
        public int? AlertCycle { get; set; }
        public int? FlagFirstCycle { get; set; }
        public int? FlagNextCycle { get; set; }
        public int? FlagOccurence { get; set; }
        public bool? IsRecurringEvent { get; set; }
        public bool? IsExpirable { get; set; }
        public DateTime? FlagMessageExpiry { get; set; }
        public bool? IsActiveEvent { get; set; }
        public bool? IsLockedWhenMsgRead { get; set; }
        public DateTime? TriggerDate { get; set; }
        /// <summary>
        /// The two trigger flags are independent bools, so a request can set both of them or
        /// neither.
        /// </summary>
        public bool IsCycleTrigger { get; set; }
        public bool IsDateTrigger { get; set; }
        /// <summary>
        /// There is one nullable flag per processing stage, and each flag is set on its own. Null,
        /// false and true are three distinct states, so a consumer has to decide what null means.
        /// </summary>
        public bool? IsMsgDisplayedInDirtyArea { get; set; }
        public bool? IsMsgDisplayedInWasherLoad { get; set; }
        public bool? IsMsgDisplayedInWasherUnload { get; set; }
        public bool? IsMsgDisplayedInStorageCabinetLoad { get; set; }
        public bool? IsMsgDisplayedInStorageCabinetUnload { get; set; }
        public bool? IsMsgDisplayedInManualWash { get; set; }
        public bool? IsMsgDisplayedInWashInspection { get; set; }
        public bool? IsMsgDisplayedInPacking { get; set; }
        public bool? IsMsgDisplayedInPackTimer { get; set; }
        public bool? IsMsgDisplayedInIAPInspection { get; set; }
        public bool? IsMsgDisplayedInAutoClaveLoad { get; set; }
        public bool? IsMsgDisplayedInAutoClaveUnload { get; set; }
        public bool? IsMsgDisplayedInDespatch { get; set; }
        public bool? IsMsgDisplayedInTheatre { get; set; }

        #endregion
    }
}

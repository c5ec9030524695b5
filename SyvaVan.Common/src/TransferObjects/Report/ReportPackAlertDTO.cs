/*
 * Carries one pack alert row for a report: the pack's codes and description, who created the alert
 * and when, how it expires or recurs, what triggers it, the message text, and a set of flags for
 * the areas where the message shows. The class enforces no link between its members, for example
 * between IsExpirable and ExpiryDate.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackAlertDTO : TransferObject
    {
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }
        public DateTime CreationDate { get; set; }
        public String OperatorName { get; set; }

        /// <summary>
        /// ExpiryDate and FlagFirstCycle are nullable, so an alert can lack either value.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public Int32? FlagFirstCycle { get; set; }
        public bool IsRecurringEvent { get; set; }
        public bool IsLockWhenRead { get; set; }
        public bool IsExpirable { get; set; }

        public DateTime? TriggerDate { get; set; }
        public bool IsCycleTrigger { get; set; }
        public String FlagMessage { get; set; }

        /// <summary>
        /// Each of these twelve booleans stands alone, so any mix of them can be set, including
        /// none.
        /// </summary>
        public bool IsMsgDisplayedInDirtyArea { get; set; }
        public bool IsMsgDisplayedInWasherLoad { get; set; }
        public bool IsMsgDisplayedInWasherUnload { get; set; }
        public bool IsMsgDisplayedInWashInspection { get; set; }
        public bool IsMsgDisplayedInManualWash { get; set; }
        public bool IsMsgDisplayedInPacking { get; set; }
        public bool IsMsgDisplayedInPackTimer { get; set; }
        public bool IsMsgDisplayedInIAPInspection { get; set; }
        public bool IsMsgDisplayedInAutoClaveLoad { get; set; }
        public bool IsMsgDisplayedInAutoClaveUnload { get; set; }
        public bool IsMsgDisplayedInDespatch { get; set; }
        public bool IsMsgDisplayedInTheatre { get; set; }
    }
}

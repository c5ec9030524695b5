/*
 * Carries the washer tracking details for one loaded pack: codes, lot, priority and the operator
 * who loaded it. It also holds its cart, the wash result, the wash methods for machine, manual and
 * ultrasonic washing, and the label counts to print. It is a plain property bag with an empty
 * constructor, so every reference property starts null and every number starts at 0.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackTrackingWasherDTO :TransferObject
    {
        public Guid PackId { get; set; }
        public Guid PackDetailId { get; set; }
        /// <summary>
        /// Null until the pack has been loaded.
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }
        public bool IsTrackable{ get; set; }
        public int LotNumber { get; set; }
        public string PackItemType { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public PackPriorityEnum CurrentPriority { get; set; }
        /// <summary>
        /// The name and nullable ID of the operator who loaded the pack; both are unset when no
        /// operator is known.
        /// </summary>
        public string UserLoadedName { get; set; }
        public Guid? UserLoadedId { get; set; }
        public int Quantity { get; set; }
        public long QtyOfInstruments { get; set; }
        /// <summary>
        /// The cart is optional: CartId and CartName stay unset when no cart was used.
        /// </summary>
        public Guid? CartId { get; set; }
        public string CartName { get; set; }
        public bool IsAlertOrFlagAssigned { get; set; }
        /// <summary>
        /// FailReason below gives the text that goes with a failed wash.
        /// </summary>
        public bool IsFailedWash { get; set; }
        public string FailReason { get; set; }
        public int PrintFromLotNumber { get; set; }
        /// <summary>
        /// Each of the three wash methods has its own LookupNameEnum value.
        /// </summary>
        public LookupNameEnum PackMachineWashMethod { get; set; }
        public LookupNameEnum PackManualWashMethod { get; set; }
        public LookupNameEnum PackUltrasonicWashMethod { get; set; }
        public LotNumberProcessEnum LotNumberProcess { get; set; }
        public Guid? InvoicePackId { get; set; }
        public long PackSkillLevel { get; set; }
        /// <summary>
        /// One count for each kind of label or checklist; each defaults to 0.
        /// </summary>
        public int NoOfCheckLists { get; set; }
        public int NoOfMainLabels { get; set; }
        public int NoOfSecondaryLabels { get; set; }
        public int NoOfHeavyLabels { get; set; }
        public int NoOfPriorityLabels { get; set; }
        public int NoOfMissingItemsLabels { get; set; }
        public int NoOfFreeFormatLabels { get; set; }
        public bool HasItemActionLabelsToPrint { get; set; }

        public UltraSonicWashStatusEnum UltraSonicWashStatus { get; set; }

        public bool IsSetCheckOutstanding { get; set; }

        public Guid? PackWasherProgramTypeId { get; set; }
        public string PackWasherProgramType { get; set; }

        /// <summary>
        /// An explicit empty constructor that adds nothing beyond the default one.
        /// </summary>
        public PackTrackingWasherDTO ()
        {
        }

    }
}

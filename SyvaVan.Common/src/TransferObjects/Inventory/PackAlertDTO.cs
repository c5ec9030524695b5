/*
 * Holds one pack alert for transfer: its message, whether a lot count or a date triggers it, its
 * expiry and lock settings, and who created it and when. It also carries a lot number for each
 * process stage, and a flag for each stage that says whether the message shows there. TriggeredBy
 * and IsSystemAlert are computed on every read, from IsCycleTrigger and AlertType. Clone builds a
 * new instance by assigning members one at a time, so callers get an object they must cast back to
 * PackAlertDTO.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Alert set on a pack. It fires on a lot count or a date and can show at chosen process
    /// stages.
    /// </summary>
    public sealed class PackAlertDTO : TransferObject, ICloneable
    {
        public Guid CorrelationId { get; set; }
        /// <summary>
        /// A plain int, so a new instance starts at 0 until a caller sets it. Clone carries it
        /// over.
        /// </summary>
        public int PackCurrentLotNumber { get; set; }

        public bool DisplayNextAlertCycle { get; set; }

        public bool OriginalyInactive { get; set; }
        public string FlagMessage { get; set; }
        /// <summary>
        /// The cycle fields are nullable ints with no checks here. Null, zero and negative values
        /// are all accepted as they are.
        /// </summary>
        public int? FlagCycle { get; set; } 
        public int? FlagFirstCycle { get; set; }
        public int? FlagNextCycle { get; set; }
        public int? FlagOccurence { get; set; } 
        public bool IsRecurringEvent { get; set; } 
        /// <summary>
        /// IsExpirable and FlagMessageExpiry are set separately, and nothing in this class keeps
        /// them consistent. An alert can be expirable with a null expiry, or hold a date while
        /// IsExpirable is false.
        /// </summary>
        public bool IsExpirable { get; set; } 
        public DateTime? FlagMessageExpiry { get; set; }
        public bool IsActiveEvent { get; set; }
        public bool IsLockedWhenMsgRead { get; set; } 
        /// <summary>
        /// TriggerDate and the cycle fields can both hold values at once. Only IsCycleTrigger
        /// decides what TriggeredBy reports: true gives "Lot" and false gives "Date".
        /// </summary>
        public DateTime? TriggerDate { get; set; }
        public bool IsCycleTrigger { get; set; }

        /// <summary>
        /// Shows "Lot" for lot-count alerts and "Date" for date alerts.
        /// </summary>
        public string TriggeredBy => (IsCycleTrigger) ? "Lot" : "Date";

        /// <summary>
        /// Any assigned value makes IsSystemAlert true, including the enum's default member. Only
        /// null gives false, so clearing a system alert means setting this back to null.
        /// </summary>
        public PackAlertTypeEnum? AlertType { get; set; }

        /// <summary>
        /// Any alert with an AlertType counts as a system alert. User alerts leave AlertType null.
        /// </summary>
        public bool IsSystemAlert => (AlertType != null) ? true : false;

        public string CreationOperatorName { get; set; }

        public Guid? CreationOperatorId { get; set; }
        /// <summary>
        /// Non-nullable, so an instance that never had it set reports DateTime.MinValue rather than
        /// no date.
        /// </summary>
        public DateTime CreationDate { get; set; }

        public bool IsExistingAlert { get; set; }
        public Guid? ExistingAlertId { get; set; }
        public bool DirtyAreaLastLot { get; set; } 

        /// <summary>
        /// Fourteen per-stage lot numbers, each an int that defaults to 0. Clone copies every one
        /// of them, so a new stage number must be added both here and in Clone.
        /// </summary>
        public int ReturnLotNumber { get; set; }
        public int WasherLoadLotNumber { get; set; }
        public int WasherUnLoadLotNumber { get; set; }
        public int StorageCabinetLoadLotNumber { get; set; }
        public int StorageCabinetUnLoadLotNumber { get; set; }
        public int IAPLotNumber { get; set; }
        public int IAPTimerLotNumber { get; set; }
        public int AutoclaveLoadLotNumber { get; set; }
        public int AutoclaveUnLoadLotNumber { get; set; }
        public int DespatchLotNumber { get; set; }
        public int ManualWashLotNumber { get; set; }
        public int WashInspectionLotNumber { get; set; }
        public int IAPInspectionLotNumber { get; set; }
        public int TheatreLotNumber { get; set; }

        /// <summary>
        /// Fourteen per-stage display flags, all false on a new instance, so by default the message
        /// shows at no stage. Clone copies each of them.
        /// </summary>
        public bool IsMsgDisplayedInDirtyArea { get; set; }
        public bool IsMsgDisplayedInWasherLoad { get; set; }
        public bool IsMsgDisplayedInWasherUnload { get; set; }
        public bool IsMsgDisplayedInManualWash { get; set; }
        public bool IsMsgDisplayedInWashInspection { get; set; }
        public bool IsMsgDisplayedInStorageCabinetLoad { get; set; }
        public bool IsMsgDisplayedInStorageCabinetUnload { get; set; }
        public bool IsMsgDisplayedInPacking { get; set; }
        public bool IsMsgDisplayedInPackTimer { get; set; }
        public bool IsMsgDisplayedInIAPInspection { get; set; }
        public bool IsMsgDisplayedInAutoClaveLoad { get; set; }
        public bool IsMsgDisplayedInAutoClaveUnload { get; set; }
        public bool IsMsgDisplayedInDespatch { get; set; }
        public bool IsMsgDisplayedInTheatre { get; set; }

        /// <summary>
        /// A shallow field copy. OriginalyInactive, DisplayNextAlertCycle and DirtyAreaLastLot are
        /// not copied, so the clone keeps their defaults. Any field added to the class must be added
        /// here too.
        /// </summary>
        public object Clone()
        {
            // Every member copied is a string, a value type or a nullable value type. So even this
            // member-wise copy shares no mutable state with the source, and changing the clone
            // leaves the original unchanged. Id comes from the base type and is copied too.
            // TriggeredBy and IsSystemAlert need no copying because they are recomputed from the
            // copied IsCycleTrigger and AlertType.
            return new PackAlertDTO
            {
                Id = Id,
                FlagMessage = FlagMessage,
                FlagCycle = FlagCycle,
                FlagFirstCycle = FlagFirstCycle,
                FlagNextCycle = FlagNextCycle,
                FlagOccurence = FlagOccurence,
                IsRecurringEvent = IsRecurringEvent,
                IsExpirable = IsExpirable,
                FlagMessageExpiry = FlagMessageExpiry,
                IsActiveEvent = IsActiveEvent,
                IsLockedWhenMsgRead = IsLockedWhenMsgRead,
                IsCycleTrigger = IsCycleTrigger,
                TriggerDate = TriggerDate,
                AlertType = AlertType,
                IsMsgDisplayedInDirtyArea = IsMsgDisplayedInDirtyArea,
                IsMsgDisplayedInWasherLoad = IsMsgDisplayedInWasherLoad,
                IsMsgDisplayedInWasherUnload = IsMsgDisplayedInWasherUnload,
                IsMsgDisplayedInManualWash = IsMsgDisplayedInManualWash,
                IsMsgDisplayedInWashInspection = IsMsgDisplayedInWashInspection,
                IsMsgDisplayedInStorageCabinetLoad = IsMsgDisplayedInStorageCabinetLoad,
                IsMsgDisplayedInStorageCabinetUnload = IsMsgDisplayedInStorageCabinetUnload,
                IsMsgDisplayedInPacking = IsMsgDisplayedInPacking,
                IsMsgDisplayedInPackTimer = IsMsgDisplayedInPackTimer,
                IsMsgDisplayedInIAPInspection = IsMsgDisplayedInIAPInspection,
                IsMsgDisplayedInAutoClaveLoad = IsMsgDisplayedInAutoClaveLoad,
                IsMsgDisplayedInAutoClaveUnload = IsMsgDisplayedInAutoClaveUnload,
                IsMsgDisplayedInDespatch = IsMsgDisplayedInDespatch,
                IsMsgDisplayedInTheatre = IsMsgDisplayedInTheatre,
                ReturnLotNumber = ReturnLotNumber,
                WasherLoadLotNumber = WasherLoadLotNumber,
                WasherUnLoadLotNumber = WasherUnLoadLotNumber,
                StorageCabinetLoadLotNumber = StorageCabinetLoadLotNumber,
                StorageCabinetUnLoadLotNumber = StorageCabinetUnLoadLotNumber,
                IAPLotNumber = IAPLotNumber,
                IAPTimerLotNumber = IAPTimerLotNumber,
                AutoclaveLoadLotNumber = AutoclaveLoadLotNumber,
                AutoclaveUnLoadLotNumber = AutoclaveUnLoadLotNumber,
                DespatchLotNumber = DespatchLotNumber,
                ManualWashLotNumber = ManualWashLotNumber,
                WashInspectionLotNumber = WashInspectionLotNumber,
                IAPInspectionLotNumber = IAPInspectionLotNumber,
                TheatreLotNumber = TheatreLotNumber,
                CreationDate = CreationDate,
                CreationOperatorName = CreationOperatorName,
                CreationOperatorId = CreationOperatorId,
                IsExistingAlert = IsExistingAlert,
                ExistingAlertId = ExistingAlertId,
                PackCurrentLotNumber = PackCurrentLotNumber,
                CorrelationId = CorrelationId
            };
        }
    }
}

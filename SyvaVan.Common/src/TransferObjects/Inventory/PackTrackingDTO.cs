/*
 * Records a pack's tracking state: its header, status with a reason, load time, quantity, patient
 * reference, and chamber and lot numbers. Two read-only properties sort Status into failed-wash
 * and failed-autoclave cases. Both are recomputed on each read, so they follow any change to
 * Status and are never stored.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackTrackingDTO : TransferObject
    {
        public PackHeaderDTO Pack { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public string StatusReason { get; set; }
        public DateTime? DateTimeLoaded { get; set; }
        public int Quantity { get; set; }
        public string PatientRef { get; set; }
        public bool IsPatientIdNotAvailable { get; set; }
        public int? ChamberNumber { get; set; }
        public int Lotnumber { get; set; }
        public bool? IncludeInEntityHistory { get; set; }

        public bool IsFailedWash
        {
            get
            {

                // Only the PackInWasherFailed status counts as a failed wash; every other status
                // returns false.
                if (Status == TrackedEntityStatusEnum.PackInWasherFailed)
                    return true;
                return false;
            }
        }

        public bool IsFailedAutoclave
        {
            get
            {

                // Twelve statuses count as an autoclave failure, spread over the wash-area, IAP
                // washer, IAP packed and IAP autoclave stages. Any status not listed, including
                // enum values added later, falls to default and returns false.
                switch (Status)
                {
                    case TrackedEntityStatusEnum.PackWashAreaIWA2AreaAutoclaveFail:
                    case TrackedEntityStatusEnum.PackWashAreaAutoclaveFailPackFail:
                    case TrackedEntityStatusEnum.PackWashAreaAutoclavePassPackFail:
                    case TrackedEntityStatusEnum.PackIAPWasherCompleted02AutoclaveFail:
                    case TrackedEntityStatusEnum.PackIAPWasherCompletedAutoclaveFailPackFail:
                    case TrackedEntityStatusEnum.PackIAPWasherCompletedAutoclavePassPackFail:
                    case TrackedEntityStatusEnum.PackIAPPackedAutoclaveFail:
                    case TrackedEntityStatusEnum.PackIAPPackedAutoclavePassPackFail:
                    case TrackedEntityStatusEnum.PackIAPPackedAutoclaveFailPackFail:
                    case TrackedEntityStatusEnum.PackIAPAutoclaveAutoclavingFailed:
                    case TrackedEntityStatusEnum.PackIAPAutoclaveAutoclavingFailedRepack:
                    case TrackedEntityStatusEnum.PackIAPAutoclaveAutoclavingFailedRewash:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Pack data returned by a return scan, covering where the pack came back to and where it is
    /// being sent.
    /// </summary>
    public class ReturnPackHeaderDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public Guid PackDetailId { get; set; }
        /// <summary>
        /// PatientRefStatus says whether a patient reference applies, and PatientRef holds the
        /// reference itself.
        /// </summary>
        public PatientRefStatusEnum PatientRefStatus { get; set; }
        public string PatientRef { get; set; }
        public int Quantity { get; set; }
        public int Lot { get; set; }

        public bool IsTrackable { get; set; }
        /// <summary>
        /// Location ids here are non-nullable, so Guid.Empty stands for "not set" rather than null.
        /// </summary>
        public Guid ReturnedLocationId { get; set; }
        public string ReturnedLocationName { get; set; }
        public Guid SentToLocationId { get; set; }
        public string SentToLocationName { get; set; }
        /// <summary>
        /// Transfer point the pack goes to by default when no other destination is chosen.
        /// </summary>
        public Guid DefaultTransferPointId { get; set; }
        public string DefaultTransferPointName { get; set; }
        public PackPriorityEnum CurrentPackPriority { get; set; }

        public string UserCode { get; set; }
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public string GIAI { get; set; }
        public string PackItemType { get; set; }
        public bool IsAlertOrFlagAssigned { get; set; }
        /// <summary>
        /// True when the pack must be set-checked on return before further processing.
        /// </summary>
        public bool IsSetCheckRequired { get; set; }
        /// <summary>
        /// Set when the scan itself raised an alert; IsAlertOrFlagAssigned only says that one is
        /// configured.
        /// </summary>
        public bool AlertTriggered { get; set; }
        /// <summary>
        /// TrolleyId and TrolleyName are null when the pack is not on a trolley.
        /// </summary>
        public Guid? TrolleyId { get; set; }
        public string TrolleyName { get; set; }
    }

    /// <summary>
    /// Represents the result of a dispatch scan, containing information about the scanned item.
    /// </summary>
    /// <remarks>Only the successful scan will be returned so that InformationAlert status is not used.
    /// Need to be mindful of this as the Status is still inspected in the calling code.  This design 
    /// also means the Information message is redundant.
    /// </remarks>
    public class ReturnPackResultDTO : TransferObject
    {
        /// <summary>
        /// The list starts empty so that notifications can be appended without a null check.
        /// </summary>
        public ReturnPackResultDTO()
        {
            Notifications = new List<string>();
        }

        public ScanStatusEnum Status { get; set; }
        public ReturnPackHeaderDTO Pack { get; set; }
        public string Information { get; set; }
        public string Warning { get; set; }
        public bool IsSoftPack { get; set; }
        public string PatientReference { get; set; }
        /// <summary>
        /// Null when no patient reference status was resolved for the scan.
        /// </summary>
        public PatientRefStatusEnum? PatientReferenceStatus { get; set; }
        public bool IsPatientReferenceRequired { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// The code the scanner actually read, which may be a user code or GIAI instead of the
        /// unique code.
        /// </summary>
        public string IdentifiedCode { get; set; }
        /// <summary>
        /// Numeric warning value; WarningType says which enumerated type it belongs to, so the two
        /// must be read together.
        /// </summary>
        public int EnumeratedWarningValue { get; set; }
        public EnumeratedTypeEnum? WarningType { get; set; }
        public IList<string> Notifications { get; set; }

        /// <summary>
        /// When true, TrolleyId and TrolleyName give the offsite trolley the pack was found on.
        /// </summary>
        public bool IsOnOffsiteTrolley { get; set; }
        public Guid? TrolleyId { get; set; }
        public string TrolleyName { get; set; }
    }
}

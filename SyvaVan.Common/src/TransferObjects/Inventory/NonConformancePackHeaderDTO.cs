/*
 * One row of the non-conformance pack list, combining pack identity, the reason, dates, location,
 * concession and attachment flags. It is marked [DataContract] and each property is a
 * [DataMember], so every property declared here is serialized together with the inherited members
 * marked on the base. The dates raised and the dates that may be missing are split between
 * non-nullable and nullable DateTime. The image and document flags come in pairs, one for any
 * attachment and one for more than one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    // Non Conformance DTO for Getting Summary/List of NonConfromance Packs
    // Use to Find Details of Non Conformance Pack for List View
    [Serializable]
    [DataContract]
    public sealed class NonConformancePackHeaderDTO:NonConformancePackDTO
    {
        // DTO for Pack Related Property
        [DataMember]
        public string PackDescription { get; set; }

        //DTO for Non Conformance Reason
        [DataMember]
        public string CreateOperatorName { get; set; }

        /// <summary>
        /// Declared with System.String, which is the same type as the string keyword used
        /// elsewhere.
        /// </summary>
        [DataMember]
        public String NonConformanceReasonDescription { get; set; }
 
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime NonConformanceDateRaised { get; set; }
      
        // DTO for NonConformance Details
        [DataMember]
        public string Module { get; set; }
     
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public bool IsConcession { get; set; }

        /// <summary>
        /// Nullable, so a pack with no concession can leave it null.
        /// </summary>
        [DataMember]
        public DateTime? ConcessionExpiry { get; set; }

        /// <summary>
        /// Nullable like ConcessionExpiry, so a record with no target date can leave it unset.
        /// </summary>
        [DataMember]
        public DateTime? TargetCompletionDate { get; set; }

        [DataMember]
        public bool IsAdHoc { get; set; }

        [DataMember]
        public string CurrentSiteShortCode { get; set; }

        [DataMember]
        public string OwnerSiteShortCode { get; set; }

        [DataMember]
        public string PackUserCode { get; set; }

        [DataMember]
        public string PackGIAI { get; set; }

        [DataMember]
        public string PackDefaultTransferPoint { get; set; }

        /// <summary>
        /// HasImage marks at least one image, and HasMultipleImages marks more than one; the
        /// document pair below follows the same pattern.
        /// </summary>
        [DataMember]
        public bool HasImage { get; set; }

        [DataMember]
        public bool HasMultipleImages { get; set; }

        [DataMember]
        public bool HasDocument { get; set; }

        [DataMember]
        public bool HasMultipleDocuments { get; set; }

        [DataMember]
        public string ActionStatus { get; set; }

    }
}

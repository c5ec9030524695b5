/*
 * Carries a patient identifier entry for one patient record: a single entry and confirm pair,
 * three numbered pairs, a not-available flag, a comment and optional match details. Anything
 * beyond these properties comes from its VersionedObject base.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientIdDTO : VersionedObject
    {
        public bool IsPatientIdNotAvailable { get; set; }
        public Guid PatientRecordId { get; set; }
        public string Comment { get; set; }
        public string PatientIdField { get; set; }
        public string ConfirmIdField { get; set; }

        //Used when coming in to patient Id screen from validation in PatientItemList/TheatrePatientItemFactory
        public string PatientIdField1 { get; set; }
        public string PatientIdField2 { get; set; }
        public string PatientIdField3 { get; set; }
        /// <summary>
        /// ConfirmIdField1 to 3 match PatientIdField1 to 3 by number, as ConfirmIdField matches
        /// PatientIdField.
        /// </summary>
        public string ConfirmIdField1 { get; set; }
        public string ConfirmIdField2 { get; set; }
        public string ConfirmIdField3 { get; set; }
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so null means no match type has been set on the entry.
        /// </summary>
        public PatientIdMatchTypeEnum? MatchType { get; set; }
        public Guid? MatchOperatorId { get; set; }
    }
}

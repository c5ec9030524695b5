/*
 * Holds the full editable record of one non-conformance pack: item removal, the root-cause and
 * action fields, concession, media and notes, plus display-only pack details. The constructor
 * creates a PackConcessionDTO, so PackConcession is non-null until someone assigns null. Every
 * list property starts null.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    // Non Conformance DTO for Getting Full details of Non Conformance Reportable Pack
    public sealed class NonConformancePackFullDTO
    : NonConformancePackDTO
    { 
        #region Constructor
        /// <summary>
        /// This is the one place the class fills a default; its other reference-type properties
        /// start out null.
        /// </summary>
        public NonConformancePackFullDTO()
        {
            // A new instance therefore always carries a concession object that callers can fill in
            // without a null check.
            PackConcession = new PackConcessionDTO();
        }
        #endregion
            
        #region properties related to Remove an Item
        public bool IsNewNC { get; set; }

        /// <summary>
        /// Not nullable, so an unset reason reads as Guid.Empty, not null.
        /// </summary>
        public Guid NonConformanceReasonId { get; set; }

        public bool IsNotified { get; set; }

        public string AdditionalAction { get; set; }
        
        public string ActionComment { get; set; }
        
        public bool IsSignedOff { get; set; }
        
        public Guid ModuleId { get; set; }
        
        /// <summary>
        /// Nullable because a non-conformance may have no theatre, while ModuleId above is always
        /// present as a Guid.
        /// </summary>
        public Guid? TheatreId { get; set; }
        
        public Guid? TransferPointId { get; set; }
        
        /// <summary>
        /// The pack's status at the time the record was read; NewStatus below holds the status it
        /// is to move to.
        /// </summary>
        public TrackedEntityStatusEnum Status { get; set; }
        
        public TrackedEntityStatusEnum NewStatus { get; set; }
        
        public string StatusDescription { get; set; }
        
        public string NewStatusDescription { get; set; }
        
        /// <summary>
        /// Uses the same enum as NonConformanceReturnLocationDTO.NewPosition, so the return
        /// location options can be matched against it.
        /// </summary>
        public NonConformNewPositionEnum NewPosition { get; set; }
        
        /// <summary>
        /// Items associated with the pack with non-conformance, from which items can be removed. 
        /// </summary>
        public List<NonConformancePackItemDTO> NonConformancePackItems { get; set; }
        
        public string PatientRef { get; set; }
        
        public string ReportedBy { get; set; }
        
        public string ReasonDetails { get; set; }

        #endregion

        #region Properties related to Abandon Status

        public string RootCauseDetails { get; set; }
        
        public string ImmediateAction { get; set; }
        
        public string CorrectiveAction { get; set; }
        
        public string PreventativeAction { get; set; }
        
        public string Effectiveness { get; set; }
        
        public DateTime? TargetDate { get; set; }
        
        public bool AllowConcession { get; set; }
        
        public string ConcessionDetails { get; set; }
        
        /// <summary>
        /// RootCauseId and PatientImpactId are non-nullable and read as Guid.Empty when unset,
        /// while ActionStatusId and AccountableOperatorId can be null.
        /// </summary>
        public Guid RootCauseId { get; set; }
        
        public Guid? ActionStatusId { get; set; }
        
        public Guid PatientImpactId { get; set; }
        
        public Guid? AccountableOperatorId { get; set; }
        
        public string LastWasherName { get; set; }
        
        /// <summary>
        /// Washer and autoclave cycle numbers are nullable because a pack may not have been through
        /// either machine.
        /// </summary>
        public long? LastWasherCycle { get; set; }
        
        public string LastAutoclaveName { get; set; }
        
        public long? LastAutoclaveCycle { get; set; }
        
        /// <summary>
        /// A plain DateTime, so it reads DateTime.MinValue if never set.
        /// </summary>
        public DateTime CreationDate { get; set; }
        
        public ForeignKeyItem CreationOperator { get; set; }
        
        public ForeignKeyItem LastUpdateOperator { get; set; }
        
        public string SignOffDetails { get; set; }
        
        public string ReinstateDetails { get; set; }
        
        public bool IsReinstated { get; set; }
        
        public string AdhocDescription { get; set; }
        
        public string AdhocCode { get; set; }
        
        public string MiscellaneousNote { get; set; }
        
        /// <summary>
        /// This list and the three below it are not created by the constructor, so they are null
        /// until assigned.
        /// </summary>
        public List<PackNonConformanceReportableDTO> Reportable { get; set; }
        
        public List<NonConformanceMediaDTO> MediaList { get; set; }
        
        public List<NonConformanceNoteDTO> NoteList { get; set; }
        
        public List<NonConformanceNoteContactDTO> NoteContactList { get; set; }
        #endregion


        #region Properties not from DTO Just Required to Show 

        public string Description { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }

        public string DefaultTransferPoint { get; set; }

        /// <summary>
        /// Defaults to 0 when no lot has been set.
        /// </summary>
        public int Lot { get; set; }

        /// <summary>
        /// A plain bool here, unlike the nullable IsTrackable on InventoryPackFullDTO.
        /// </summary>
        public bool IsTrackable { get; set; }
        public bool IsInAdhocMode { get; set; }
        #endregion

        /// <summary>
        /// Filled by the constructor with an empty PackConcessionDTO.
        /// </summary>
        public PackConcessionDTO PackConcession { get; set; }
    }
}

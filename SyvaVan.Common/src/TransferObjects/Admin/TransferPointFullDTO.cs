using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries the transfer point full details.
    /// This DTO encapsulates transfer point full information.
    /// </summary>
    public class TransferPointFullDTO : TransferPointDTO {
        /// <summary>
        /// TransferPointFullDTO ctor.
        /// </summary>
        public TransferPointFullDTO() {
            // Both lists start empty rather than null, so a new instance can be added to straight
            // away. A setter can still replace either list with null.
            TransferPointInstrumentCharges = new List<TransferPointInstrumentChargeDTO>();
            // Starts empty; see the list above.
            ProcessingSiteLocations = new List<ForeignKeyItem>();
        }

        /// <summary>
        /// This is the unique identifier of the cost centre.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid CostCentreId { get; set; }
        /// <summary>
        /// This is the unique identifier of the budget holder.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid BudgetHolderId { get; set; }
        /// <summary>
        /// This is the unique identifier of the level 1 filter.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid Level1Id { get; set; }
        /// <summary>
        /// This is the unique identifier of the level 2 filter.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid Level2Id { get; set; }
        /// <summary>
        /// This is the unique identifier of the hospital.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid HospitalId { get; set; }
        /// <summary>
        /// This indicates whether the receive workstation is set or not.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsReceiveWorkstationSet { get; set; }
        /// <summary>
        /// This indicates whether the return workstation is set or not.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsReturnWorkstationSet { get; set; }
        /// <summary>
        /// This is the default flyer copies to print. If this is not set, use 1 copy.
        /// </summary>
        /// <seealso cref="Nullable<int>" />
        public Nullable<int> DefaultCopies { get; set; }
        /// <summary>
        /// This is the flag to display the print option.
        /// </summary>
        /// <seealso cref="Nullable<bool>"/>
        public Nullable<bool> IsDisplayPrintOption { get; set; }

        /// <summary>
        /// This is the alternative main label.
        /// </summary>
        public string AlternativeMainLabel { get; set; }

        /// <summary>
        /// This flag indicates if we are currently performing a multi update on transfer points
        /// </summary>
        public bool DoingUpdate { get; set; }

        /// <summary>
        /// This is the flag to allow trolley (for Transfers).
        /// </summary>
        /// <seealso cref="bool"/>
        public bool TransferAllowTrolley { get; set; }
        /// <summary>
        /// This is the flag for the enable store location mode.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool EnableStoreLocation { get; set; }

        /// <summary>
        /// This is the flag for hiding the priority despatch on the label.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsHidePriorityDespatch { get; set; }

        /// <summary>
        /// This is the flag for the charge by pack type.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool ChargeByPackTypeEnabled { get; set; }
        /// <summary>
        /// This is Global Location Number prefix
        /// </summary>
        /// <seealso cref="string"/>
        public string GLNPrefix { get; set; }
        /// <summary>
        /// This is the Global Location Number location.
        /// </summary>
        /// <seealso cref="string"/>
        public string GLNLocation { get; set; }        
        #region SLA

        /// <summary>
        /// This is the SLA transit time.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? SLATransitTime { get; set; }
        /// <summary>
        /// This is the SLA start point.
        /// </summary>
        /// <seealso cref="SLATriggerPointEnum?"/>
        public SLATriggerPointEnum? SLAStartPoint { get; set; }
        /// <summary>
        /// This is the SLA end point.
        /// </summary>
        /// <seealso cref="SLATriggerPointEnum?"/>
        public SLATriggerPointEnum? SLAEndPoint { get; set; }
        /// <summary>
        /// This indicates whether to set priority if breach time is reached.
        /// </summary>
        /// <seealso cref="bool?"/>
        public bool? SLASetPriority { get; set; }
        /// <summary>
        /// This is the SLA period.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? SLAPeriod { get; set; }
        /// <summary>
        /// This is the SLA priority period.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? SLAPriorityPeriod { get; set; }
        /// <summary>
        /// This is the SLA breach time.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? SLABreachTime { get; set; }
        /// <summary>
        /// This is the SLA owner.
        /// </summary>
        /// <seealso cref="bool?"/>
        public bool? IsSLAOwnerSiteRecord { get; set; }
        /// <summary>
        /// This indicates whether to suppress the priority label. This only applies when an SLA is enabled.
        /// </summary>
        /// <seealso cref="bool?"/>
        public bool? SLASuppressPriorityLabel { get; set; }
        #endregion
        /// <summary>
        /// This is the number of invoice copies.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? NoOfInvoices { get; set; }
        /// <summary>
        /// This is the number of statement copies.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? NoOfStatements { get; set; }
        /// <summary>
        /// This is the number of delivery notes.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? NoOfDeliveryNotes { get; set; }
        /// <summary>
        /// This is the number of transfer notes.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? NoOfTransferNotes { get; set; }
        /// <summary>
        /// This is the number of trolley notes.
        /// </summary>
        /// <seealso cref="int?"/>
        public int? NoOfTrolleyNotes { get; set; }
        /// <summary>
        /// Print Tray Flyer
        /// </summary>
        public bool PrintTrayFlyer { get; set; }
        /// <summary>
        /// This is collection of the processing site locations.
        /// </summary>
        /// <seealso cref="List<ForeignKeyItem>"/>
        public List<ForeignKeyItem> ProcessingSiteLocations { get; set; }

        /// <summary>
        /// This is collection of instrument charges
        /// </summary>
        /// <seealso cref="List<TransferPointInstrumentChargeDTO>"/>
        public List<TransferPointInstrumentChargeDTO> TransferPointInstrumentCharges { get; set; }

    }
}

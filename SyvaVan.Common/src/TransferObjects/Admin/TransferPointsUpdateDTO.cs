using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin {

    /// <summary>
    /// Used to update multiple transfer points. Passed in from the GUI.
    /// </summary>
    public class TransferPointsUpdateDTO : TransferPointFullDTO {

        /// <summary>
        /// List of all the transfer point ids that we wish to update.
        /// </summary>
        public List<Guid> IdLists { get; set; }

        /// <summary>
        /// Cost Centre Id.
        /// </summary>
        public new Guid? CostCentreId { get; set; }

        /// <summary>
        /// Budget Holder Id.
        /// </summary>
        public new Guid? BudgetHolderId { get; set; }

        /// <summary>
        /// Level 1 Id.
        /// </summary>
        public new Guid? Level1Id { get; set; }

        /// <summary>
        /// Level 2 Id.
        /// </summary>
        public new Guid? Level2Id { get; set; }

        /// <summary>
        /// Hospital Id.
        /// </summary>
        public new Guid? HospitalId { get; set; }

        /// <summary>
        /// Transfer Enabled.
        /// </summary>
        public new bool? TransferEnabled { get; set; }

        /// <summary>
        /// Include Stock SMV.
        /// </summary>
        public new bool? IncludeStockSMV { get; set; }

        /// <summary>
        /// Include Tray SMV.
        /// </summary>
        public new bool? IncludeTraySMV { get; set; }

        /// <summary>
        /// Include Stock Cost.
        /// </summary>
        public new bool? IncludeStockCost { get; set; }

        /// <summary>
        /// Include Tray Cost.
        /// </summary>
        public new bool? IncludeTrayCost { get; set; }

        /// <summary>
        /// Add VAT.
        /// </summary>
        public new bool? AddVat { get; set; }

        /// <summary>
        /// Print Tray Flyer.
        /// </summary>
        public new bool? PrintTrayFlyer { get; set; }

        /// <summary>
        /// Transfer Allow Trolley.
        /// </summary>
        public new bool? TransferAllowTrolley { get; set; }
        /// <summary>
        /// Enable Store Location.
        /// </summary>
        public new bool? EnableStoreLocation { get; set; }
        /// <summary>
        /// Hide Pority Location.
        /// </summary>
        public new bool? IsHidePriorityDespatch { get; set; }

        /// <summary>
        /// Flag whether to remove colour code or not (used in this match object where blank value should be treated as a matching value)
        /// </summary>
        public bool RemoveColourCode { get; set; }

        /// <summary>
        /// This flag indicates if we are currently performing a multi update on transfer points
        /// </summary>
        public new bool DoingUpdate { get; set; }

        /// <summary>
        /// This flag indicates whether to overwrite the SLA of any transfer points in the list
        /// </summary>
        public bool? IsSLAMultiUpdate { get; set; }

        /// <summary>
        /// List of site locations we will remove from the current transfer point/s
        /// </summary>
        public List<ForeignKeyItem> ProcessingSiteLocationsToRemove { get; set; }
    }
}

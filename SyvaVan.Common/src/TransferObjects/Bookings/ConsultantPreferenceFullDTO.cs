/*
 * Extends the base consultant preference with a hospital label and three lists: preferred packs,
 * loan kit requirements and procedure extras. Each procedure extra can hold child extras of its
 * own type. The constructor starts all three lists empty.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class ConsultantPreferenceFullDTO : ConsultantPreferenceDTO
    {
        public ConsultantPreferenceFullDTO()
        {
            this.PreferredPacks = new List<ConsultantPreferencePreferredPackDTO>();
            this.LoanKitRequirements = new List<ConsultantPreferenceLoanKitRequirementDTO>();
            this.ProcedureExtras = new List<ConsultantPreferenceProcedureExtraDTO>();
        }

        public string HospitalWithCode { get; set; }

        public List<ConsultantPreferencePreferredPackDTO> PreferredPacks { get; set; }
        public List<ConsultantPreferenceLoanKitRequirementDTO> LoanKitRequirements { get; set; }
        public List<ConsultantPreferenceProcedureExtraDTO> ProcedureExtras { get; set; }
    }

    public sealed class ConsultantPreferenceProcedureExtraDTO : TransferObject
    {
        public bool IsSelected { get; set; }

        public ProcedureExtraFullDTO ProcedureExtra { get; set; }

        /// <summary>
        /// Not initialised, so an extra with no children may hold null rather than an empty list.
        /// </summary>
        public List<ConsultantPreferenceProcedureExtraDTO> ChildrenProcedureExtras { get; set; }

        /// <summary>
        /// A public field, not a property, unlike the members around it.
        /// </summary>
        public Guid ConsultantPreferenceId;

        public bool IsDefault { get; set; }
    }
}

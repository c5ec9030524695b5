/*
 * Loan kit requirement text, optionally tied to one consultant preference.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferenceLoanKitRequirementDTO : TransferObject
    {
        public Guid? ConsultantPreferenceId { get; set; }

        public string Description { get; set; }
    }
}

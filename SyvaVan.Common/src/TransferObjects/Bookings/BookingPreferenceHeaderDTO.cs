/*
 * Read-only row naming the consultant, hospital, procedure code and description, and variant of a
 * booking preference.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookingPreferenceHeaderDTO : TransferObject 
	{
	    public string ConsultantName { get; set; }

        public string HospitalName { get; set; }

        public string ProcedureCode { get; set; }

        public string ProcedureDescription { get; set; }

        public string Variant { get; set; }
	}
}

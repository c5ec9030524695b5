/*
 * Header row for a procedure extra, showing the parent's description, supplier, child count and
 * assigned procedure count.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    using SyvaVan.Common;
	
	public sealed class ProcedureExtraHeaderDTO : ProcedureExtraDTO	{
        public string ParentProcedureExtraDescription { get; set; }

        public string BookingSupplier { get; set; }

        /// <summary>
        /// Nullable, so a count can be absent rather than zero.
        /// </summary>
        public int? ProcedureExtraChildrenCount { get; set; }

        public int AssignedProcedureCount { get; set; }

	}
}

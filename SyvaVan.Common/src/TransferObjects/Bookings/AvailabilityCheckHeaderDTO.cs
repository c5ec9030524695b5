/*
 * Header form of an availability check; it adds no fields.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    using SyvaVan.Common;
	
	public sealed class AvailabilityCheckHeaderDTO : AvailabilityCheckDTO	{
		public AvailabilityCheckHeaderDTO(){}		
	}
}

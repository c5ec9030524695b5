/*
 * Links a workstation name to a hospital by id and name.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using SyvaVan.Common.Enums;
	
	public sealed class BookingWorkstationDTO : TransferObject 
	{
		public string WorkstationName { get; set; }

        public Guid HospitalId { get; set; }

        public string HospitalName { get; set; }
	}
}

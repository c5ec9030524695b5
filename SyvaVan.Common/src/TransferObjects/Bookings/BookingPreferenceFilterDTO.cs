/*
 * Filter holding the consultant preference ids a booking search should match.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
	public sealed class BookingPreferenceFilterDTO : FilterTransferObject 
	{

        /// <summary>
        /// The id list starts empty, not null.
        /// </summary>
        public BookingPreferenceFilterDTO()
        {
            this.ConsultantPreferenceIds = new List<Guid>();
        }

        public List<System.Guid> ConsultantPreferenceIds { get; set; }
	}
}

/*
 * Request for one scan: the scanned code, an optional lookup flag and process area, and the
 * trackable pack ids and NTP lots already held.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common.Enums;
	
	public sealed class ScanRequestDTO : TransferObject 
	{
		public string ScannedCode { get; set; }

        public bool? IsLookupCode { get; set; }

        public ScanProcessAreaEnum? ScanProcessArea { get; set; }

        public List<System.Guid> ExistingTrackablePackIds { get; set; }

        public List<PackIdAndLotDTO> ExistingNTPs { get; set; }

        /// <summary>
        /// Both lists start empty instead of null, so callers can add to them at once.
        /// </summary>
        public ScanRequestDTO()
        {
            this.ExistingTrackablePackIds = new List<Guid>();
            this.ExistingNTPs = new List<PackIdAndLotDTO>();
        }
	}
}

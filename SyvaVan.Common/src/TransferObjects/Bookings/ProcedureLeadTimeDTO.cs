/*
 * Versioned lead time per transfer point: the lead time and compression time, with the transfer
 * point's id and name. It can copy itself through ICloneable.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using SyvaVan.Common;
	
	public class ProcedureLeadTimeDTO : VersionedObject, ICloneable	{
		public System.Guid TransferPointId { get; set; }

        public string TransferPointName { get; set; }

        public int LeadTime { get; set; }

        public int CompressionTime { get; set; }

        /// <summary>
        /// Builds a new ProcedureLeadTimeDTO field by field, including Id, Version and
        /// LastUpdateDate. It is always the base type, even when called on a
        /// ProcedureLeadTimeHeaderDTO.
        /// </summary>
        public object Clone()
        {
            return new ProcedureLeadTimeDTO()
            {
                Id = Id,
                TransferPointId = TransferPointId,
                TransferPointName = TransferPointName,
                LeadTime = LeadTime,
                CompressionTime = CompressionTime,
                IsActive = IsActive,
                Version = Version,
                LastUpdateDate = LastUpdateDate,
            };
        }
		public ProcedureLeadTimeDTO(){}		
	}
}

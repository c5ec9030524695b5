/*
 * Pack summary shown against a procedure extra. It carries the pack's type, codes, description,
 * speciality, category, expiry and transfer point. It also has flags for locked, expiry to time,
 * and whether single or multiple images and documents are assigned.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using SyvaVan.Common;
	
	public sealed class ProcedureExtraPackDTO : TransferObject	{
		public string Type { get; set; }
        
        public string Code { get; set; }
        
        public string UserCode { get; set; }
        
        public string GIAI { get; set; }

        public string Description { get; set; }
        
        public string Speciality { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// Nullable, so a pack can have no expiry.
        /// </summary>
        public DateTime? ExpiresDate { get; set; }

        public bool ExpiresDateToTime { get; set; }

        public bool IsLocked { get; set; }

        public string TransferPoint { get; set; }

        public bool IsImageAssigned { get; set; }

        public bool IsDocumentAssigned { get; set; }

        public bool HasMultiImage { get; set; }

        public bool HasMultiDoc { get; set; }
	}
}

/*
 * One preferred pack for a procedure extra, with its alternative packs.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common;
	
	public sealed class ProcedureExtraPreferredPackDTO : TransferObject	{
		/// <summary>
		/// A public field, not a property, unlike the other members.
		/// </summary>
		public Guid ProcedureExtraId;

        public ProcedureExtraPackDTO Pack { get; set; }

        public List<ProcedureExtraPackDTO> AlternativePacks { get; set; }
	}
}

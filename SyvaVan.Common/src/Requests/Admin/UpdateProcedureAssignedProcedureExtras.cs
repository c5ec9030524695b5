/*
 * Request carrying procedure ids, procedure-extra ids and an adding flag for procedure extras.
 */
using System;
using System.Collections.Generic;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class UpdateProcedureAssignedProcedureExtras : CustomRequest
	{
		#region Properties

		/// <summary>
		/// Not initialized here, so it stays null until the caller assigns it.
		/// </summary>
		public List<Guid> ProcedureIds { get; set; }

		public List<Guid> ProcedureExtraIds { get; set; }

		public bool IsAddingProcedureExtras { get; set; }

		#endregion Properties
	}
}

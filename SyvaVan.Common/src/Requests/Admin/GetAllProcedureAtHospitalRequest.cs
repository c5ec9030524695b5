/*
 * Entity-list request for procedures that adds one nullable hospital id.
 */
using System;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetAllProcedureAtHospitalRequest : GetEntityListRequest
	{
		#region Properties

		public Guid? HospitalId { get; set; }

		#endregion


	}
}

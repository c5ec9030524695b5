/*
 * Entity-list request for consultants that adds one nullable hospital id.
 */
using System;

namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetAllConsultantForHospitalRequest : GetEntityListRequest
	{
		#region Properties

		public Guid? HospitalId { get; set; }

		#endregion


	}
}

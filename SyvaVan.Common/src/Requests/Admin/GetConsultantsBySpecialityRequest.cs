/*
 * Entity-list request adding a non-nullable speciality Guid, which is Guid.Empty unless set.
 */
using System;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetConsultantsBySpecialityRequest : GetEntityListRequest
	{
		public Guid SpecialityId { get; set; }

	}
}

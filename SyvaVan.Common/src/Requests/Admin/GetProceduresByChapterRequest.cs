/*
 * Entity-list request adding a non-nullable chapter Guid, which is Guid.Empty unless set.
 */
using System;



namespace SyvaVan.Common.Requests.Admin
{
	public sealed class GetProceduresByChapterRequest : GetEntityListRequest
	{
		public Guid ChapterId { get; set; }

	}
}

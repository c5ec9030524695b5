/*
 * Filter for patient records by reference, code, one theatre or a theatre list, creation and
 * sign-off date ranges, signed-off only and inactive inclusion; paging is always required.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Theatre
{

	public sealed class PatientRecordFilterDTO : FilterTransferObject
	{
		public string PatientRef { get; set; }

		public Guid? TheatreId { get; set; }

		public bool IncludeInactive { get; set; }

		public bool SignedOffOnly { get; set; }

		public List<Guid> TheatreList { get; set; }

		public DateTime? CreationDateFrom { get; set; }

		public DateTime? CreationDateTo { get; set; }

		public DateTime? SignOffDateFrom { get; set; }

		public DateTime? SignOffDateTo { get; set; }

		public string UniqueCode { get; set; }

		public override bool IsPagingRequired { get { return true; } }
	}
}

/*
 * Filter for patient items by patient record, pack and an optional lot number.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Theatre
{

	public sealed class PatientItemFilterDTO : FilterTransferObject
	{
		public Guid PatientRecordId { get; set; }
		public Guid PackId { get; set; }
		public int? LotNumber { get; set; }
	}
}

/*
 * Patient record row adding the creating operator's name and the last scan's operator and optional
 * date.
 */
using System;

using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Theatre
{
	public sealed class PatientRecordHeaderDTO : PatientRecordDTO
	{
		public PatientRecordHeaderDTO() : base()
		{
		}

		public string CreationOperatorName { get; set; }
		public string LastScanOperatorName { get; set; }
		public DateTime? LastScanDate { get; set; }
	}
}

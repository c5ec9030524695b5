/*
 * One pack recorded against a patient record, with lot number, optional tray cost, operator,
 * autoclave and cycle, expiry, note, active flag and history, plus warning acknowledgement
 * details.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Theatre
{
	public class PatientItemDTO : TransferObject
	{
		public Guid PatientRecordId { get; set; }

		public PackHeaderDTO Pack { get; set; }

		public DateTime CreationDate { get; set; }

		public DateTime LastUpdateDate { get; set; }

		 public int LotNumber { get; set; }

		public decimal? TrayCost { get; set; }

		public string Operator { get; set; }

		public Guid AutoclaveId { get; set; }

		public int? AutoclaveCycle { get; set; }

		public string Autoclave { get; set; }

		public bool? NoAutoclaveFound { get; set; }

		public DateTime? ExpiredDate { get; set; }
		public string Note { get; set; }

		public bool UpdateStatusToUsedOnPatient { get; set; }

		/// <summary>
		/// The warning fields below hold the operator Ids, theatre user name, an enumerated value
		/// and a description of the warning.
		/// </summary>
		public bool HasAcknowledgedWarning { get; set; }

		public Guid? WarningOperatorId { get; set; }
		public string WarningTheatreUserName { get; set; }
		public long WarningEnumeratedValue { get; set; }
		public string WarningDescription { get; set; }

		public Guid? WarningOperatorRecordId { get; set; }

		public bool IsActive { get; set; }

		public List<PatientItemHistoryDTO> PatientItemHistory { get; set; }
	}
}

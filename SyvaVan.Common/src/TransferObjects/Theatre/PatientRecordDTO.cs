/*
 * Patient record in a theatre: creation and optional sign-off dates, patient reference, unique
 * code, theatre, and counts of items, active items, products and stock items.
 */
using System;


namespace SyvaVan.Common.TransferObjects.Theatre
{
	public class PatientRecordDTO : VersionedObject
	{
		public DateTime CreationDate { get; set; }

		public DateTime? SignOffDate { get; set; }

		public string PatientRef { get; set; }

		public string TheatreName { get; set; }

		public long CountItems { get; set; }

		public long ActiveCountItems { get; set; }

		public long CountProducts { get; set; }

		public long CountStockItems { get; set; }

		public string UniqueCode { get; set; }

		public Guid TheatreId { get; set; }
	}
}

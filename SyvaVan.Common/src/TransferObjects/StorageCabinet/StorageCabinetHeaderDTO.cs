/*
 * Storage cabinet list row adding a status description, optional display order and the last extra
 * process's Id and description.
 */
using System;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	public sealed class StorageCabinetHeaderDTO : StorageCabinetDTO
	{
		public string StatusDescr { get; set; }

		public int? DisplayOrder { get; set; }

		public Guid? LastExtraProcessId { get; set; }

		public string LastExtraProcessDescr { get; set; }
		


	}
}

/*
 * Filter for storage cabinets by site, name, out-of-service state, cycle reset permission and
 * whether inactive ones are included.
 */
using System;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{

	public sealed class StorageCabinetFilterDTO : FilterTransferObject
	{
		public bool IncludeInactive { get; set; }

		public Guid? SiteLocationId { get; set; }

		public string Name { get; set; }

		public bool OutOfService { get; set; }

		public bool AllowCycleReset { get; set; }

	}
}

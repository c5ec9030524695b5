/*
 * Filter for active storage cabinets by site, inactive inclusion and a set of tracked entity
 * statuses.
 */
using System;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	public sealed class ActiveStorageCabinetFilterDTO : FilterTransferObject
	{
		public bool IncludeInactive { get; set; }

		public Guid? SiteLocationId { get; set; }

		public TrackedEntityStatusEnum[] ActiveStatuses { get; set; }
	}
}

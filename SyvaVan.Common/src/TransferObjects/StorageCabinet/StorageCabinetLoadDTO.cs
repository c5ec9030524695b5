/*
 * Cabinet load data: name, item limit and process type from its base, plus packs, an Id list,
 * reason text and locked pack Ids.
 */
using System;
using System.Collections.Generic;

using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	public sealed class StorageCabinetLoadDTO : StorageCabinetLoadNoPacksDTO
	{
		public List<PackTrackingStorageCabinetDTO> Packs { get; set; }

		public List<Guid> IdList { get; set; }

		public string ReasonText { get; set; }

		public List<Guid> LockedPackIds { get; set; }
	}
}

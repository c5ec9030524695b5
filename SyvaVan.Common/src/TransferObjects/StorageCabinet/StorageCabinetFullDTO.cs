/*
 * Storage cabinet data extended with its site Id and a save process string.
 */
using System;

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	public sealed class StorageCabinetFullDTO : StorageCabinetDTO
	{
		public Guid SiteLocationId { get; set; }

		public string SaveProcess { get; set; }
	}
}

/*
 * Storage cabinet in use, with its status, active session count and the packs it holds, from which
 * pack and quantity counts are derived.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{

	public sealed class ActiveStorageCabinetDTO : VersionedObject

	{
		public string Name { get; set; }

		public string UniqueCode { get; set; }

		public TrackedEntityStatusEnum Status { get; set; }

		public string StatusDescription { get; set; }

		public List<ActiveMachinePackDTO> Packs { get; set; }

		public int NoOfActiveSessions { get; set; }
		public int PackCount {
			get
			{
				return Packs == null ? 0 : Packs.Count();
			}
		}
		/// <summary>
		/// Sums each pack's Quantity, e.g. packs of 2, 3 and 5 give 10; like PackCount, a null
		/// Packs list gives 0 instead of throwing.
		/// </summary>
		public int QuantityCount
		{
			get
			{
				return Packs == null ? 0 : Packs.Sum(p => p.Quantity);
			}
		}
		public string AdditionalDetails { get; set; }
	}
}

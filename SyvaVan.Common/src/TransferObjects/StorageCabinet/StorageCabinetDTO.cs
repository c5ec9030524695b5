/*
 * Base storage cabinet data for the full and header forms: status, code, name, out-of-service
 * flag, loaded quantity, deactivation reason, session count and lock holder.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	public class StorageCabinetDTO : VersionedObject
	{
		public TrackedEntityStatusEnum Status { get; set; }

		public string UniqueCode { get; set; }

		public string Name { get; set; }

		public bool OutOfService { get; set; }

		public int QtyLoaded { get; set; }

		public string DeactivationReason { get; set; }

		public int NoOfActiveSessions { get; set; }

		public string LockedBy { get; set; } //Theatre Operator

	}
}

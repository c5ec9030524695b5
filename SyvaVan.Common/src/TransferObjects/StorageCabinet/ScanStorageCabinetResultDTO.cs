using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	///<summary>
	///Data transfer object represents the result from a storage cabinet scan
	///</summary>
	public sealed class ScanStorageCabinetResultDTO : TransferObject
	{
		///<summary>
		///Status of the scan. Whether the storage cabinet was found or not or something different
		///</summary>
		public ScanStatusEnum Status { get; set; }

		///<summary>
		///the heaer of the storage cabinet
		///</summary>
		public StorageCabinetHeaderDTO StorageCabinet { get; set; }

		///<summary>
		///An information from the scan. (Optional)
		///</summary>
		public string Information { get; set; }

		///<summary>
		///A warning from the scan. (Optional)
		///</summary>
		public string Warning { get; set; }

	}
}

/*
 * Cabinet load details without packs: name, maximum item count and the storage cabinet process
 * type.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
	public class StorageCabinetLoadNoPacksDTO : VersionedObject
	{
        
        public string Name { get; set; }
		
        public int MaxItems { get; set; }
		
        public StorageCabinetProcessTypeEnum StorageCabinetProcessType { get; set; }

	}

}

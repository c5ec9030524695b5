/*
 * Carries a full autoclave load: the packs and trolleys in it and the trolley just added. It also
 * holds a list of ids with a reason text, external cycle data, sterile methods, an optional
 * failed-load link, the ids of locked packs and a cycle image.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveLoadDTO : AutoclaveLoadNoPacksDTO
    {
        public List<PackTrackingAutoclaveDTO> Packs { get; set; }

        public List<AutoclaveTrolleyTrackingDTO> AutoclaveTrolleys { get; set; }

        /// <summary>
        /// Holds one newly added trolley apart from the AutoclaveTrolleys list, so the new arrival
        /// can be told from those already loaded.
        /// </summary>
        public AutoclaveTrolleyTrackingDTO AutoclaveTrolleyAdded { get; set; }

        public List<Guid> IdList { get; set; }

        public string ReasonText { get; set; }

        public string ExternalMachineReference { get; set; }

        public CycleExternalDetailDTO CycleExternalDetail { get; set; }

        public List<ForeignKeyItem> SterileMethods { get; set; }

        public Guid? FailedLoadId { get; set; }

        public List<Guid> LockedPackIds { get; set; }
        
        public LookupNameEnum? ExternalSystem { get; set; }
        
        public CycleImageDTO CycleImage { get; set; }
    }
}

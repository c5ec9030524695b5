/*
 * Carries the live state of one autoclave: its current and previous cycle, status, loaded trolleys
 * and the packs inside. PackCount and QuantityCount are computed from Packs on each read, so they
 * follow whatever list is assigned and need no separate update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public class ActiveAutoclaveDTO : VersionedObject
    {
        public string Name { get; set; }
        public string UniqueCode { get; set; }
        public int CycleNo { get; set; }
        public int PreviousCycle { get; set; }
        public Guid CycleId { get; set; }
        public Guid? AutoclaveNoteId { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public List<AutoclaveTrolleyTrackingDTO> AutoclaveTrolleys { get; set; }
        public List<ActiveMachinePackDTO> Packs { get; set; }
        public int NoOfActiveSessions { get; set; }
        public DateTime? StatusDate { get; set; }

        public int PackCount
        {
            get
            {
                if (Packs == null)
                {
                    return 0;
                }
                return Packs.Count();
            }
        }

        public int QuantityCount
        {
            get
            {
                if (Packs == null)
                {
                    return 0;
                }
                // Adds up each pack's Quantity. For example, two packs with quantities 3 and 5
                // give 8, while PackCount gives 2. An empty list gives 0.
                return Packs.Sum(p => p.Quantity);
            }
        }
    }
}

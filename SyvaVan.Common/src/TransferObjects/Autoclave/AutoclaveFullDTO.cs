/*
 * Extends the base autoclave with editing data. This covers its site, cycle-reset state and
 * original cycle number, and its external machine reference and system. It also holds flags for
 * sterile method choice, program type choice, multiple trolley loads and cycle images, plus the
 * sterile methods as key items.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveFullDTO : AutoclaveDTO
    {
        public Guid SiteLocationId { get; set; }

        public bool IsCycleNumberReset { get; set; }

        public int OriginalCycleNumber { get; set; }

        public string ExternalMachineReference { get; set; }

        public bool SelectSterileMethod { get; set; }

        public bool SelectProgramType { get; set; }

        public bool AllowMultipleTrolleyLoad { get; set; }
        
        public bool CycleImageRequired { get; set; }

        public string SaveProcess { get; set; }
        
        public List<ForeignKeyItem> SterileMethods { get; set; }

        public Guid? ExternalSystemId { get; set; }
    }
}

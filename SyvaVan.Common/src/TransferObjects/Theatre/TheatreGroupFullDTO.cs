/*
 * Adds the group's workstations as a list to TheatreGroupDTO.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreGroupFullDTO : TheatreGroupDTO
    {
        public List<TheatreWorkstationDTO> Workstations { get; set; }
    }
}

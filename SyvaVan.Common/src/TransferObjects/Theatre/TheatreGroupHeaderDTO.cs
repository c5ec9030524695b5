/*
 * Adds a deactivation reason, a workstation count and the hospital name to TheatreGroupDTO. The
 * name is held as text beside the base's hospital id.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreGroupHeaderDTO : TheatreGroupDTO
    {
        public string DeactivationReason { get; set; }
        public int WorkstationCount { get; set; }
        public string HospitalName { get; set; }
    }
}

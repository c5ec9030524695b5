using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Request to get machine details from the MachineCheck table.
    /// </summary>
    public sealed class GetExternalMachineCheckRequest : CustomRequest
    {
        /// <summary>
        /// Id for a Machine 
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// The external machine ID(which could be the BMS location ID). 
        /// </summary>
        public string ExternalMachineId { get; set; }

        /// <summary>
        /// Optional link to an existing external cycle detail record; it is null when there is
        /// none.
        /// </summary>
        public Guid? CycleExternalDetailId { get; set; }

        /// <summary>
        /// IsLoad - to identify whether its load or unload cycle check
        /// </summary>
        public Boolean IsLoad { get; set; }

        /// <summary>
        /// External system the check is made against, chosen from the lookup names.
        /// </summary>
        public LookupNameEnum ExternalSystem { get; set; }
    }
}

/*
 * Bundles the status replies from an external machine check and reports whether a connection
 * succeeded.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.External
{
    public class ExternalMachineCheckDTO : TransferObject
    {
        public IprMachineStatusDTO IPRMachineStatusDTO { get; set; }

        public IprMachineCycleStatusDTO IPRMachineCycleStatusDTO { get; set; }

        public CycleExternalDetailDTO CycleExternalDetailDTO { get; set; }

        public SteelcoMachineStatusDTO SteelcoMachineStatusDTO { get; set; }

        public int LinkedHESSDACycleNumber { get; set; }

        /// <summary>
        /// True when an IprMachineStatusDTO with a non-empty Id is present, or when any
        /// SteelcoMachineStatusDTO is present. An IprMachineStatusDTO whose Id is Guid.Empty, with
        /// no Steelco status, gives false.
        /// </summary>
        public bool IsSuccessfulConnection()
        {
            return (IPRMachineStatusDTO != null && IPRMachineStatusDTO.Id != System.Guid.Empty) || SteelcoMachineStatusDTO != null;
        }
    }
}

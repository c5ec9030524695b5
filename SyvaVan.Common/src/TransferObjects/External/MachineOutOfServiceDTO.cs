/*
 * Flags whether the machine with a given third-party id is out of service.
 */
namespace SyvaVan.Common.TransferObjects.External
{
    public class MachineOutOfServiceDTO
    {
        public string ThirdPartyId { get; set; }
        public bool OutOfService { get; set; }
    }
}

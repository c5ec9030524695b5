/*
 * Request message whose only payload is a machine id held as a string.
 */
namespace SyvaVan.Common.Requests.External
{
    public sealed class ExernalMachineValidationRequest : CustomRequest
    {
        public string MachineId { get; set; }
    }
}

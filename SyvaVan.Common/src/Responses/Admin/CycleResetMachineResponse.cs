/*
 * Response that carries one boolean, AnyCycleResetMachine, which defaults to false unless it is
 * set.
 */
namespace SyvaVan.Common.Responses.Admin
{
    public sealed class CycleResetMachineResponse : CustomResponse
    {
        public bool AnyCycleResetMachine { get; set; }
    }
}

/*
 * Derives from EntityResponse over IprMachineStatusDTO and adds a same-typed
 * IprMachineStatusResult property.
 */
namespace SyvaVan.Common.Responses.External
{
    using SyvaVan.Common.TransferObjects.External;

    public sealed class GetMachineStatusResponse : EntityResponse<IprMachineStatusDTO>
    {
        public IprMachineStatusDTO IprMachineStatusResult { get; set; }
    }
}

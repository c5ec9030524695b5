/*
 * Derives from EntityResponse over IprMachineCycleStatusDTO and also exposes a same-typed
 * IprCycleStatusResult property.
 */
namespace SyvaVan.Common.Responses.External
{
    using SyvaVan.Common.TransferObjects.External;

    public sealed class GetCycleStatusResponse : EntityResponse<IprMachineCycleStatusDTO>
    {
        public IprMachineCycleStatusDTO IprCycleStatusResult { get; set; }
    }
}

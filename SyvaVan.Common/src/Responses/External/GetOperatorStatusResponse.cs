/*
 * Derives from EntityResponse over IprOperatorStatusDTO and adds a same-typed
 * IprOperatorStatusResult property.
 */
namespace SyvaVan.Common.Responses.External
{
    using SyvaVan.Common.TransferObjects.External;

    public sealed class GetOperatorStatusResponse : EntityResponse<IprOperatorStatusDTO>
    {
        public IprOperatorStatusDTO IprOperatorStatusResult { get; set; }
    }
}

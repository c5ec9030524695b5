using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning an autoclave extra process.
    /// </summary>
    public sealed class AutoclaveExtraProcessResponse : EntityResponse<AutoclaveExtraProcessDTO>
    {
    }
}

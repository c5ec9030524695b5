using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning an autoclave trolley with full detail.
    /// </summary>
    public sealed class AutoclaveTrolleyResponse : EntityResponse<AutoclaveTrolleyFullDTO>
    {
    }
}

using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning an autoclave trolley load.
    /// </summary>
    public sealed class AutoclaveTrolleyLoadResponse : EntityResponse<AutoclaveTrolleyLoadDTO>
    {
    }
}

using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Paged search results for autoclave trolleys.
    /// </summary>
    public sealed class AutoclaveTrolleySearchResponse : SearchEntityResponse<AutoclaveTrolleyHeaderDTO>
    {
    }
}

using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Unpaged list of autoclave trolley headers.
    /// </summary>
    public sealed class AutoclaveTrolleyListResponse : EntityListResponse<AutoclaveTrolleyHeaderDTO>
    {
    }
}

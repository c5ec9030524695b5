using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Paged search results for autoclaves.
    /// </summary>
    public sealed class AutoclaveSearchResponse : SearchEntityResponse<AutoclaveHeaderDTO>
    {
    }
}

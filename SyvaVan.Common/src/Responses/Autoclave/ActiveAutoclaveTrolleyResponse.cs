using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Paged list of active autoclave trolleys.
    /// </summary>
    public sealed class ActiveAutoclaveTrolleyResponse : SearchEntityResponse<ActiveAutoclaveTrolleyDTO>
    {
    }
}

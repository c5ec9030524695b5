using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Paged list of active autoclaves.
    /// </summary>
    public sealed class ActiveAutoclavesResponse : SearchEntityResponse<ActiveAutoclaveHeaderDTO>
    {
    }
}

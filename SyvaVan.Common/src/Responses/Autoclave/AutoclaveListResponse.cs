using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Unpaged list of autoclave headers.
    /// </summary>
    public sealed class AutoclaveListResponse : EntityListResponse<AutoclaveHeaderDTO>
    {
    }
}

using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning an autoclave with full detail.
    /// </summary>
    public sealed class AutoclaveResponse : EntityResponse<AutoclaveFullDTO>
    {
    }
}

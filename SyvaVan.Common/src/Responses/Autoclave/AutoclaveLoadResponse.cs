using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning an autoclave load.
    /// </summary>
    public sealed class AutoclaveLoadResponse : EntityResponse<AutoclaveLoadDTO>
    {
    }
}

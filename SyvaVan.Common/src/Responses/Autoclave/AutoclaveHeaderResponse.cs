using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning only an autoclave header.
    /// </summary>
    public sealed class AutoclaveHeaderResponse : EntityResponse<AutoclaveHeaderDTO>
    {
    }
}

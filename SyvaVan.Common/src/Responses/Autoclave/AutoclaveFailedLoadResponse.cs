using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply returning a failed autoclave load.
    /// </summary>
    public sealed class AutoclaveFailedLoadResponse : EntityResponse<AutoclaveFailedLoadDTO>
    {
    }
}

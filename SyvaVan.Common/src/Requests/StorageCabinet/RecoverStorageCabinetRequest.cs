namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request for recovering a StorageCabinet
    /// </summary>
    public sealed class RecoverStorageCabinetRequest : RecoverEntityRequest
    {
    }
}

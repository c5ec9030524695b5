namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to recover a repair service location
    /// </summary>
    public sealed class RecoverRepairServiceLocationRequest : RecoverEntityRequest
    {
    }
}

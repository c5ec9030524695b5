namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the repair service location that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetRepairServiceLocationByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}

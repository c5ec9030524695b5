namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the transfer point that has the given location; used to keep locations unique.
    /// </summary>
    public sealed class GetTransferPointByLocationRequest : CustomRequest
    {
        public string Location { get; set; }
    }
}

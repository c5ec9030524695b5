namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Asks the server to write out the pack item groups to a file; carries no criteria.
    /// </summary>
    public sealed class PackItemGroupExtractRequest : CustomRequest
    {
    }
}

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the scan value modifier that has the given prefix and suffix; used to keep the pair
    /// unique.
    /// </summary>
    public sealed class GetScanValueModifierByPrefixAndSuffixRequest : CustomRequest
    {
        public string Prefix { get; set; }

        public string Suffix { get; set; }
    }
}

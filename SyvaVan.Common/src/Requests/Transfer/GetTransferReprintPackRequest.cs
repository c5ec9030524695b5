namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class GetTransferReprintPackRequest : CustomRequest
    {
        //Scan code or manual QR Code
        public string ScannedCode { get; set; }
        /// <summary>
        /// Defaults to false when the client leaves it unset.
        /// </summary>
        public bool IsLookupCode { get; set; }
    }
}

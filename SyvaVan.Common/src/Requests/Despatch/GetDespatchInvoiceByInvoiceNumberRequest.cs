namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Finds the despatch invoice that has the given invoice reference.
    /// </summary>
    public sealed class GetDespatchInvoiceByInvoiceNumberRequest : CustomRequest
    {
        public string InvoiceReference { get; set; }
    }
}

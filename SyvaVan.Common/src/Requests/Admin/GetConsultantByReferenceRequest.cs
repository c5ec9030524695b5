namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the consultant that has the given reference; used to keep references unique.
    /// </summary>
    public sealed class GetConsultantByReferenceRequest : CustomRequest
    {
        public string Reference { get; set; }
    }
}

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the hospital that has the given reference number; used to keep reference numbers
    /// unique.
    /// </summary>
    public sealed class GetHospitalByReferenceNumberRequest : CustomRequest
    {
        public string ReferenceNumber { get; set; }
    }
}

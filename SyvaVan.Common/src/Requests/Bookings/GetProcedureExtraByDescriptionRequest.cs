namespace SyvaVan.Common.Requests.Bookings
{
    /// <summary>
    /// Finds the procedure extra that has the given description; used to keep descriptions unique.
    /// </summary>
    public sealed class GetProcedureExtraByDescriptionRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}

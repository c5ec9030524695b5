namespace SyvaVan.Common.Requests.Bookings
{
    /// <summary>
    /// Adds nothing to GetEntityListRequest; the type selects the handler.
    /// </summary>
    public sealed class GetAllParentProcedureExtrasRequest : GetEntityListRequest
    {
    }
}

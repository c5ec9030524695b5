namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Hides a supplier from theatre, with the reason given.
    /// </summary>
    public sealed class DeactivateTheatreSupplierRequest : RemoveEntityRequest
    {
        public bool VisibleInTheatre { get; set; }

        public string TheatreDeactivationReason { get; set; }
    }
}

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Makes a supplier visible in theatre again and clears its reason for removal.
    /// </summary>
    public sealed class ActivateTheatreSupplierRequest : RecoverEntityRequest
    {
        public bool VisibleInTheatre { get; set; }

        public string TheatreDeactivationReason { get; set; }
    }
}

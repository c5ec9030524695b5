/*
 * Derives from OneWayCustomRequest rather than CustomRequest and carries one
 * ImportConsultantPreferenceDTO in RequestDTO, null unless set.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SaveImportConsultantPrefereneRequest : OneWayCustomRequest
    {
        #region Properties

        public ImportConsultantPreferenceDTO RequestDTO { get; set; }

        #endregion
    }
}

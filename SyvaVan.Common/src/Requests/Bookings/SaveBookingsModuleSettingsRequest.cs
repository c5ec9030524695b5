/*
 * CustomRequest pairing a SiteId with a BookingsModuleSettingsDTO; SiteId is Guid.Empty and
 * ModuleSettings is null unless set.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SaveBookingsModuleSettingsRequest : CustomRequest
    {
        #region Properties

        public Guid SiteId { get; set; }

        public BookingsModuleSettingsDTO ModuleSettings { get; set; }

        #endregion
    }
}

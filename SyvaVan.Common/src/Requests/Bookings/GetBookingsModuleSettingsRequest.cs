/*
 * CustomRequest pairing a SiteId, Guid.Empty when unset, with two filter DTOs,
 * ProcedureLeadTimeFilter and TraySetProcessingBandFilter, each null unless the caller assigns it.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class GetBookingsModuleSettingsRequest : CustomRequest
    {
        #region Properties

        public Guid SiteId { get; set; }

        public ProcedureLeadTimeFilterDTO ProcedureLeadTimeFilter { get; set; }

        public TraySetProcessingBandFilterDTO TraySetProcessingBandFilter { get; set; }

        #endregion
    }
}

/*
 * Wraps a BookingsModuleSettingsDTO in CustomResponse's ModuleSettings property, null until
 * assigned.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class BookingsModuleSettingsResponse : CustomResponse
    {
        public BookingsModuleSettingsDTO ModuleSettings { get; set; }
    }
}

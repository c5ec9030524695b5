/*
 * Binds SaveEntityRequest to ConsultantPreferenceFullDTO as its payload type, adding no members.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SaveConsultantPreferenceRequest : SaveEntityRequest<ConsultantPreferenceFullDTO>
    {
    }
}

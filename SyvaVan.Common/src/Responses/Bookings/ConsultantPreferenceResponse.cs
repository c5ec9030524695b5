/*
 * EntityResponse specialised to ConsultantPreferenceFullDTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ConsultantPreferenceResponse : EntityResponse<ConsultantPreferenceFullDTO>
    {
    }
}

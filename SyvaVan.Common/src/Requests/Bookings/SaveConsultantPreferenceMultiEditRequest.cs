/*
 * Fixes the SaveEntityRequest payload type to ConsultantPreferenceMultiEditDTO and adds nothing
 * else.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SaveConsultantPreferenceMultiEditRequest : SaveEntityRequest<ConsultantPreferenceMultiEditDTO>
    {
    }
}

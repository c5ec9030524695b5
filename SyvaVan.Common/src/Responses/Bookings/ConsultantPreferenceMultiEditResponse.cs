/*
 * EntityResponse over ConsultantPreferenceMultiEditDTO; the class body is empty.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ConsultantPreferenceMultiEditResponse: EntityResponse<ConsultantPreferenceMultiEditDTO>
    {
    }
}

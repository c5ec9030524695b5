/*
 * Search response with ConsultantPreferenceHeaderDTO rows and an empty class body.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ConsultantPreferenceSearchResponse : SearchEntityResponse<ConsultantPreferenceHeaderDTO>
    {
    }
}

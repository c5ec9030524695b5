/*
 * Save request typed on ConsultantPreferenceDuplicateDTO; it declares nothing beyond the base
 * class.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SaveConsultantPreferenceDuplicateRequest : SaveEntityRequest<ConsultantPreferenceDuplicateDTO>
    {
    }
}

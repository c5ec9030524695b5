/*
 * Subtype of EntityIdResponse for consultant preferences, declaring no members.
 */
namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ConsultantPreferenceIdResponse : EntityIdResponse
    {
    }
}

/*
 * Events recorded against a booking, numbered 0 to 10 in declaration order with explicit values,
 * so persisted numbers keep their meaning.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Enums
{
    public enum BookingEventEnum
    {
        NewAppointmentReceived = 0,

        ExistingAppointmentUpdated = 1,

        AppointmentRecalculated = 2,

        Approved = 3,

        Declined = 4,

        PacksAdded = 5,

        PacksRemoved = 6,

        LoanKitOrderAdded = 7,

        LoanKitOrderRemoved = 8,

        ProcedureExtraConfirmed = 9,

        ProcedureExtraReset = 10
    }
}

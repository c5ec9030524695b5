/*
 * Reasons to recalculate a booking, kept as combinable bit flags.
 */
using System;

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Each member is a distinct power of two, so reasons OR together: PacksAdded | PacksRemoved
    /// gives 24.
    /// </summary>
    [Flags]
    public enum BookingRecalculateTypeEnum
    {
        ConsultantPreferenceAdded = 1,
        NonConformanceAdded = 2,
        DeadlineOverdue = 4,
        PacksAdded = 8,
        PacksRemoved = 16,
        ExpiryDateSet = 32,
        ResyncBooking = 64,
        ResyncDueToDuplicatePack = 128,
        ProcedureExtraSelected = 256
    }
}

/*
 * Holds one string constant per booking-related view; each value is spelled the same as its field
 * name.
 */
namespace SyvaVan.Client.Infrastructure
{
    /// <summary>
    /// Names under which the booking views are exported and navigated to.
    /// </summary>
    public static class BookingViewNames
    {
        /// <summary>
        /// Being const, these values are copied into each assembly that uses them when it is
        /// compiled, so a changed value reaches those assemblies only after they are rebuilt.
        /// </summary>
        public const string BookingDetailsView = "BookingDetailsView";
        public const string BookingHistoryView = "BookingHistoryView";
        public const string BookingModuleFilterView = "BookingModuleFilterView";
        public const string BookingPickListView = "BookingPickListView";
        public const string BookingWorkstationAssignAddEditView = "BookingWorkstationAssignAddEditView";
        public const string ConsultantPreferencesManagePacksView = "ConsultantPreferencesManagePacksView";
        public const string ConsultantPreferencesManagementView = "ConsultantPreferencesManagementView";
        public const string ManualAppointmentManagementView = "ManualAppointmentManagementView";
    }
}

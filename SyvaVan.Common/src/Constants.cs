using System.Linq;

namespace SyvaVan.Common
{
    public static class Constants
    {
        /// <summary>
        /// Skill levels range from 1 to 5 inclusive.
        /// </summary>
        public const long MinimumSkillLevel = 1;
        public const long MaximumSkillLevel = 5;
        /// <summary>
        /// The largest seven-digit number, so a cycle number never needs more than seven digits.
        /// </summary>
        public const int MaxCycleNumber = 9999999;
        /// <summary>
        /// Fixed texts for the default and on-screen printer choices.
        /// </summary>
        public const string PrinterDefaultText = "Default";
        public const string PrinterScreenText = "Screen";
        /// <summary>
        /// Name of the decontamination certificate template in current use.
        /// </summary>
        public const string CurrentDeconCertificateTemplate = "SSD_DC_Pack_6";

        // Text for removed entries in CSSD001 reference lookups
        public const string Removed = "Removed";

        // Text for setting a value within a report that has not been set
        public const string NotSet = "Not Set";

        // Storage cabinet level names that can be overridden
        public const string Level1Label = "Room";
        /// <summary>
        /// Default name for storage level 2, used when no override is set.
        /// </summary>
        public const string Level2Label = "Rack";
        /// <summary>
        /// Default name for storage level 3, used when no override is set.
        /// </summary>
        public const string Level3Label = "Shelf";

        // Common constants
        public const string SLAFilterFileName = "SLAFilterData";
        /// <summary>
        /// Name and extension are kept apart, so the full file name is BookingFilterData plus
        /// ".xml".
        /// </summary>
        public const string BookingFilterFileName = "BookingFilterData";
        public const string FilterFileType = ".xml";

        // GS1 barcode fields
        public const string GS1FNC1 = "]d2";

        // Regular expression strings
        public const string RegExStringWithNoSpaces = @"^\S*$";

        /// <summary>
        /// Defines the queue names used by the Bookings Managed service, these should match the queue settings in the config.
        /// These settings are used as the container lookup for creating a queue from the TRACOMANAGER queue factory
        /// </summary>
        public static class BookingsQueueNames
        {
            /// <summary>
            /// These must equal the queue names in configuration exactly, including the lowercase
            /// spelling, because they are container lookup keys.
            /// </summary>
            public const string ConsultantPreference = "consultantpreference";
            public const string BookingModuleSettings = "bookingmodulesettings";
            public const string Route = "route";
            public const string Booking = "booking";
            public const string ProcessError = "processerror";
            public const string RecalculateBooking = "recalculatebooking";
            public const string PriorityRecalculateBooking = "priorityrecalculatebooking";
            public const string ProcedureExtra = "procedureextra";
            public const string Appointment = "appointment";
        }
    }
}

/*
 * Booking validation texts held as compile-time constants. Because they are const, any other
 * assembly that uses them keeps the value it was built with until that assembly is rebuilt.
 */
namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    public static class ErrorMessages
    {
        public const string BandFromFormat = "{PropertyName} is already in use, please choose a different from value";

        public const string CompressionTimeHigherThanLeadTime = "Compression time must be equal to or lower than lead time";
        
        public const string NameFormat = "{PropertyName} is already in use";

        /// <summary>
        /// Only BandFromFormat and NameFormat carry {PropertyName}. The combination messages from
        /// here on are fixed text, each naming hospital or variant as what to add, or that a
        /// different variant is needed, once a consultant and procedure combination clashes.
        /// </summary>
        public const string HospitalRequired = "Consultant and procedure combination already exists, please add hospital";

        public const string HospitalRequiredWithVariant = "Consultant, procedure and variant combination already exists, please add hospital";

        public const string VariantRequired = "Consultant and procedure combination already exists, please add variant";

        public const string ConsultantProcedureHospitalExist = "Consultant, procedure and hospital combination already exists, please add variant";

        public const string ConsultantProcedureVariantHospitalExist = "Consultant, procedure, hospital and variant combination already exist. Different variant required.";

        public const string ConsultantPreferenceCombinationExist = "A Consultant Preference with this combination already exists";
    }
}

/*
 * Inventory validation texts. Most keep an unfilled {PropertyName} placeholder, while LogNumber,
 * UltraSonicWash and DuplicateDescriptionLength are fixed text that names no field.
 */
namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";

        public const string UniqueCode = "{PropertyName} is already in use, please change";

        /// <summary>
        /// Differs from UniqueCode only in saying that the clash is with a unique code.
        /// </summary>
        public const string UserCode = "{PropertyName} is already in use as unique code, please change";

        public const string LogNumber = "Log Number is already in use, please change";

        public const string UltraSonicWash = "If pack needs ultra sonic wash, it must go through one of these machine wash: Full Wash, Machine Wash, Machine Wash Only";

        public const string DuplicateDescriptionLength = "Existing Description plus suffix will be too long";

        public const string FieldLength = "{PropertyName} has too many characters";
    }
}

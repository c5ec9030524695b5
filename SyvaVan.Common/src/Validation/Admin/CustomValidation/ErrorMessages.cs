/*
 * Admin validation message texts; each keeps the literal {PropertyName} placeholder, which is not
 * filled in here.
 */
namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";

        public const string FieldLength = "{PropertyName} has too many characters";

        public const string NumberCheck = "{PropertyName} must be numeric";
    }
}

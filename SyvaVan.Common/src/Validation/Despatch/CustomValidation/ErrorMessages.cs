/*
 * Despatch texts; both keep the literal {PropertyName} placeholder, which is not filled in here.
 */
namespace SyvaVan.Common.Validation.Despatch.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";

        public const string FieldLength = "{PropertyName} has too many characters";
    }
}

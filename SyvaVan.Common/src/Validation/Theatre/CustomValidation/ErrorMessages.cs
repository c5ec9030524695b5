/*
 * Theatre texts; NameFormat and UniqueCodeFormat hold the same string, word for word.
 */
namespace SyvaVan.Common.Validation.Theatre.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";
        public const string UniqueCodeFormat = "{PropertyName} is already in use";
    }
}

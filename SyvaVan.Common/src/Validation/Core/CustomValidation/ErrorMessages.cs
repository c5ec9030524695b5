/*
 * Core texts; UsernameFormat and NameFormat hold the same string, word for word.
 */
namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    public static class ErrorMessages
    {
        public const string UsernameFormat = "{PropertyName} is already in use";

        public const string NameFormat = "{PropertyName} is already in use";
    }
}
